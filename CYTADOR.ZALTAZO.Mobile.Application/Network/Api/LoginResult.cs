/*
 * Login reply payload that ApiClient maps into ApiAuthModel after success.
 */
namespace CYTADOR.ZALTAZO.Mobile.Network.Api;

public class LoginResult
{
    public string Token { get; set; } = null!;
    public string RefreshToken { get; set; } = null!;
    public int ExpireInSeconds { get; set; }
    public int RefreshTokenExpireInSeconds { get; set; }
}
