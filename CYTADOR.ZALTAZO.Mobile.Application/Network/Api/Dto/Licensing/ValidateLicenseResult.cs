/*
 * Licensing validation reply; NetworkMapperConfiguration maps Message to ErrorMessage.
 */
namespace CYTADOR.ZALTAZO.Mobile.Network.Api.Dto.Licensing
{
    public class ValidateLicenseResult
    {
        public bool IsValid { get; set; }

        public string Message { get; set; }
    }
}
