/*
 * Exception type with only parameterless and message constructors.
 */
using System;

namespace CYTADOR.ZALTAZO.Mobile.Models.Exceptions;

public class EulaException : Exception
{
        
    public EulaException()
    {
    }
    public EulaException(string message) : base(message)
    {
    }
}
