using System;

namespace CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors.Exceptions
{
    /// <summary>
    /// Meant to signal a fault-code source that cannot be found.
    /// </summary>
    public class FaultCodesSourceNotFoundException : Exception
    {
        public FaultCodesSourceNotFoundException()
        {
        }

        public FaultCodesSourceNotFoundException(string message) : base(message)
        {
        }

        public FaultCodesSourceNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
