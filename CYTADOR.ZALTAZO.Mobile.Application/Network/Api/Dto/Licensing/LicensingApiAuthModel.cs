/*
 * Login state filled by the mapper, with both lifetimes measured from AuthDateTime, the local time
 * of mapping.
 */
using System;

namespace CYTADOR.ZALTAZO.Mobile.Network.Api.Dto.Licensing
{
    public class LicensingApiAuthModel
    {
        public string Token { get; set; }

        public string RefreshToken { get; set; }

        public TimeSpan TokenLifeTime { get; set; }

        public TimeSpan RefreshTokenLifeTime { get; set; }

        public DateTime AuthDateTime { get; set; }
    }
}
