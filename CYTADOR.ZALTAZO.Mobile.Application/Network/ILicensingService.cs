/*
 * Declares device licensing: licensing, validating a license, and asking whether and how this
 * device is licensed.
 */
using System.Threading.Tasks;

namespace CYTADOR.ZALTAZO.Mobile.Network
{
    public interface ILicensingService
    {
        Task<bool> License(LicenseDeviceRequestParams input);
        Task<LicenseValidationResult> ValidateLicense(ValidateLicenseRequestParams request);
        Task<bool> IsDeviceLicensed();
        Task<DeviceLicenseInfo> GetLicenseInfo();
    }
}
