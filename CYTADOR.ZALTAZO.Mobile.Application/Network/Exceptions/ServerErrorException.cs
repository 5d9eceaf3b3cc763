namespace CYTADOR.ZALTAZO.Mobile.Network.Exceptions;

/// <summary>
/// Represents an exception that is thrown when there is an error on the server.
/// </summary>
public class ServerErrorException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ServerErrorException"/> class.
    /// </summary>
    public ServerErrorException() : base() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServerErrorException"/> class with a specified error message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public ServerErrorException(string message) : base(message) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServerErrorException"/> class with a specified error message
    /// and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="innerException">The exception that is the cause of the current exception.</param>
    public ServerErrorException(string message, Exception innerException) : base(message, innerException) { }
}
