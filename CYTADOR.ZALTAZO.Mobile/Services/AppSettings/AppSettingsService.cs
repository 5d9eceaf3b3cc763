/*
 * Keeps application settings in local storage, reading and writing each value through on every
 * property access with no cached copy. The end-user licence agreement flag is the only setting,
 * and it is stored under the AppSettings namespace.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Helpers;
using CYTADOR.ZALTAZO.Mobile.LocalStorage;

namespace CYTADOR.ZALTAZO.Mobile.Services.AppSettings;

class AppSettingsService : IAppSettingsService, ISingletonDependency
{
    private readonly IApplicationLocalStorage _applicationLocalStorage;
    
    public AppSettingsService(IApplicationLocalStorage applicationLocalStorage)
    {
        _applicationLocalStorage = applicationLocalStorage;
    }

    private string DataDomainName => StorageNamespace.AppSettings;

    public bool EndUserLicenseAgreement 
    { 
        // The key is the property name, so renaming the property would stop finding values saved
        // under the old name.
        get => _applicationLocalStorage.GetValue<bool>(DataDomainName, nameof(EndUserLicenseAgreement));
        set => _applicationLocalStorage.SetValue(DataDomainName, nameof(EndUserLicenseAgreement), value); 
    }
}
