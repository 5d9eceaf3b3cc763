/*
 * Names an unexpected server error; it adds nothing to ServerErrorException, so a handler catching
 * ServerErrorException also catches this one.
 */
using CYTADOR.ZALTAZO.Mobile.Network.Exceptions;
using System;

namespace CYTADOR.ZALTAZO.Mobile.Application.Network.Exceptions
{
    public class UnexpectedServerErrorException : ServerErrorException
    {
        public UnexpectedServerErrorException(){}
        public UnexpectedServerErrorException(string message) : base(message){}
        public UnexpectedServerErrorException(string message, Exception innerException) : base(message, innerException){}
    }
}
