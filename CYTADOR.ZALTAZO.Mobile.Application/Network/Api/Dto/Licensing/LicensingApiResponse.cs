/*
 * Generic envelope for licensing API replies: Result holds the payload, while Success, Error and
 * UnAuthorizedRequest describe the outcome.
 */
namespace CYTADOR.ZALTAZO.Mobile.Network.Api.Dto.Licensing
{
    public class LicensingApiResponse<T>
    {
        public T Result { get; set; }

        public bool Success { get; set; }

        public LicensingApiReponseError Error { get; set; }

        public bool UnAuthorizedRequest { get; set; }
    }



    public class LicensingApiReponseError
    {
        public string Message { get; set; }

        public string Details { get; set; }
    }
}
