/*
 * Login request body; the JsonProperty attributes set the serialized names, so UsernameOrEmail is
 * sent as UserNameOrEmailAddress.
 */
using Newtonsoft.Json;

namespace CYTADOR.ZALTAZO.Mobile.Network.Api.Dto.Licensing
{
    public class LicensingLoginRequestParams
    {
        [JsonProperty(PropertyName = "UserNameOrEmailAddress")]
        public string UsernameOrEmail { get; set; }

        [JsonProperty(PropertyName = "Password")]
        public string Password { get; set; }
    }
}
