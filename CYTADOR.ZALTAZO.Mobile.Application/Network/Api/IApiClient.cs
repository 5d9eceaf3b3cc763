/*
 * Declares two remote clients. The first signs in and downloads fault code data as a stream, or
 * fetches its version string. The second signs in to licensing and licenses, validates or queries
 * a device by uuid. Every call takes an optional cancellation token that defaults to none.
 */
using System.IO;
using System.Threading.Tasks;

namespace CYTADOR.ZALTAZO.Mobile.Network.Api
{
    public interface IApiClient
    {
        Task<ApiAuthModel> LoginAsync(LoginRequestParams input, System.Threading.CancellationToken cancellationToken = default);
        Task<Stream> GetFaultCodesDataAsync(GetFaultCodesDataRequestParams input, System.Threading.CancellationToken cancellationToken = default);
        Task<string> GetFaultCodesDataVersionAsync(System.Threading.CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Licensing calls return their own Dto.Licensing result types rather than the models used by
    /// IApiClient.
    /// </summary>
    public interface ILicenseApiClient
    {
        Task<Dto.Licensing.LicensingApiAuthModel> LoginAsync(Dto.Licensing.LicensingLoginRequestParams inptut, System.Threading.CancellationToken cancellationToken = default);
        Task<Dto.Licensing.LicenseDeviceResult> LicenseDevice(LicenseDeviceRequestParams inptut, System.Threading.CancellationToken cancellationToken = default);
        Task<Dto.Licensing.ValidateLicenseResult> ValidateLicense(ValidateLicenseRequestParams inptut, System.Threading.CancellationToken cancellationToken = default);
        Task<Dto.Licensing.DeviceLicenseInfoResult> GetDeviceLicenseInfo(string uuid, System.Threading.CancellationToken cancellationToken = default);
    }
}
