/*
 * Exposes one read-write boolean setting, EndUserLicenseAgreement.
 */
namespace CYTADOR.ZALTAZO.Mobile.Services.AppSettings;

public interface IAppSettingsService
{
    bool EndUserLicenseAgreement { get; set; }
}
