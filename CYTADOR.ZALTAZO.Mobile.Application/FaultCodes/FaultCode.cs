/*
 * Plain record of one fault code; its property names, through nameof, are the keys
 * LuceneFieldNameParser accepts, so renaming one changes what callers must pass.
 */
namespace CYTADOR.ZALTAZO.Mobile.FaultCodes
{
    public class FaultCode
    {
        public string ATA { get; set; }

        public string Applicability { get; set; }

        public string Message { get; set; }

        public string Description { get; set; }

        public string Recommendations { get; set; }

        public string ReferenceType { get; set; }

        public string ReferenceSection { get; set; }

        public string ReferenceTitle { get; set; }
    }
}
