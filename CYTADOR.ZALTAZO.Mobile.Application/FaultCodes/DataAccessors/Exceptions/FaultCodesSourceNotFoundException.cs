using System;

namespace CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors.Exceptions
{
    /// <summary>
    /// Thrown when the fault-code source folder does not exist.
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
