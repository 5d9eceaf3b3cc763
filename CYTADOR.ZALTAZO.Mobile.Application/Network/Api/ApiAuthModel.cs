namespace CYTADOR.ZALTAZO.Mobile.Network.Api;

/// <summary>
/// Represents the authentication response.
/// </summary>
public class ApiAuthModel
{
    /// <summary>
    /// Gets or sets the authentication token.
    /// </summary>
    /// <value>
    /// The authentication token.
    /// </value>
    public string? Token { get; set; }

    /// <summary>
    /// Gets or sets the refresh token.
    /// </summary>
    /// <value>
    /// The refresh token.
    /// </value>
    public string? RefreshToken { get; set; }

    /// <summary>
    /// Gets or sets the time in seconds between authentication and refresh.
    /// </summary>
    /// <value>
    /// The time in seconds.
    /// </value>
    public TimeSpan TokenLifeTime { get; set; }

    /// <summary>
    /// Gets or sets the time in seconds between authentication and auto logout.
    /// </summary>
    /// <value>
    /// The time in seconds.
    /// </value>
    public TimeSpan RefreshTokenLifeTime { get; set; }

    /// <summary>
    /// Start of the token lifetime; compared with DateTime.Now, so it should be local time.
    /// </summary>
    public DateTime AuthDateTime { get; set; }
}
