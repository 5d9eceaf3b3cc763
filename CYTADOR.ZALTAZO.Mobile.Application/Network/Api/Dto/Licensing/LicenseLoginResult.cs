/*
 * Body of the licensing login reply. The mapper copies AccessToken, RefreshToken and the two
 * second counts into LicensingApiAuthModel; no other property is copied there.
 */
using System.Collections.Generic;

namespace CYTADOR.ZALTAZO.Mobile.Network.Api.Dto.Licensing
{
    class LicenseLoginResult
    {
        public string AccessToken { get; set; }

        public string EncryptedAccessToken { get; set; }

        /// <summary>
        /// Seconds; 3600 becomes a one-hour TokenLifeTime.
        /// </summary>
        public int ExpireInSeconds { get; set; }

        public bool ShouldResetPassword { get; set; }

        public string PasswordResetCode { get; set; }

        public long UserId { get; set; }

        public bool RequiresTwoFactorVerification { get; set; }

        public IList<string> TwoFactorAuthProviders { get; set; }

        public string TwoFactorRememberClientToken { get; set; }

        public string ReturnUrl { get; set; }

        public string RefreshToken { get; set; }

        public int RefreshTokenExpireInSeconds { get; set; }

    }
}
