/*
 * Thrown by DebounceExecutionService when a newer call cancels a pending wait; it adds no members
 * to Exception.
 */
using System;

namespace CYTADOR.ZALTAZO.Mobile.Application.Exceptions;

public class DebounceExecutionException : Exception
{
    public DebounceExecutionException(){}
    public DebounceExecutionException(string message) : base(message){}
    public DebounceExecutionException(string message, Exception innerException) : base(message, innerException){}
}
