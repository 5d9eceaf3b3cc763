namespace CYTADOR.ZALTAZO.Mobile.Network.Exceptions;

/// <summary>
/// Represents an exception that is thrown when there is a problem with internet connectivity.
/// </summary>
public class InternetConnectivityException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="InternetConnectivityException"/> class with a specified error message
    /// and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="innerException">The exception that is the cause of the current exception.</param>
    public InternetConnectivityException(string message, Exception innerException) : base(message, innerException) { }
}
