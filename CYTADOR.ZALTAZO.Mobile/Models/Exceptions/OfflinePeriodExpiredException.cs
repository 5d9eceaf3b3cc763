/*
 * Exception type adding no members beyond the parameterless and message constructors of Exception.
 */
using System;

namespace CYTADOR.ZALTAZO.Mobile.Models.Exceptions
{
    public class OfflinePeriodExpiredException : Exception
    {
        public OfflinePeriodExpiredException()
        {
        }
        public OfflinePeriodExpiredException(string message) : base(message)
        {
        }
    }
}
