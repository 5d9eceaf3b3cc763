using CYTADOR.ZALTAZO.Mobile.DataMapper;
using CYTADOR.ZALTAZO.Mobile.LocalStorage;
using CYTADOR.ZALTAZO.Mobile.Network.Api;
using CYTADOR.ZALTAZO.Mobile.Network.Api.Dto.Licensing;
using CYTADOR.ZALTAZO.Mobile.Network.Exceptions;
using CYTADOR.ZALTAZO.Mobile.Application.Cache;
using CYTADOR.ZALTAZO.Mobile.Helpers;
using CYTADOR.ZALTAZO.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace CYTADOR.ZALTAZO.Mobile.Network;

/// <summary>
/// Licensing service to check the license and validate if the application can work
/// </summary>
public class LicensingService : ILicensingService, ITransientDependency
{

    /// <summary>
    /// All five dependencies are injected; only local storage gets a fallback when null, the others
    /// are used as given.
    /// </summary>
    readonly ILicenseApiClient _apiClient;
    readonly IApplicationLocalStorage _applicationLocalStorage;
    readonly ICacheService _cacheService;
    readonly ILogger _logger;
    readonly IDataMapper _dataMapper;


    public LicensingService(ILicenseApiClient apiClient, IApplicationLocalStorage applicationLocalStorage,ICacheService cacheService, ILogger<LicensingService> logger, IDataMapper dataMapper)
    {
        _apiClient = apiClient;
        // A null storage is replaced so the property accessors below never dereference null.
        _applicationLocalStorage = applicationLocalStorage ?? new NullApplictionLocalStorage();
        _cacheService = cacheService;
        _logger = logger;
        _dataMapper = dataMapper;
    }

    string DataDomainName => StorageNamespace.Licensing;

    /// <summary>
    /// Stored under the Licensing domain with the property name as key, so renaming this property
    /// changes the key and orphans values already saved on devices.
    /// </summary>
    DeviceLicenseInfo? LocalStorageLicenseInfo
    {
        get => _applicationLocalStorage.GetValue<DeviceLicenseInfo>(DataDomainName, nameof(LocalStorageLicenseInfo));
        set => _applicationLocalStorage.SetValue<DeviceLicenseInfo?>(DataDomainName, nameof(LocalStorageLicenseInfo), value);
    }

    /// <summary>
    /// Retrieves the license information for the current device asynchronously.
    /// </summary>
    /// <returns>
    /// A <see cref="Task"/> that represents the asynchronous operation, containing the <see cref="DeviceLicenseInfo"/> 
    /// for the current device, or <c>null</c> if the device is not licensed.
    /// </returns>
    public async Task<DeviceLicenseInfo?> GetLicenseInfo()
    {
        try
        {
            // The whole lookup is cached for 30 minutes under the method name, so a license stored
            // or changed during that window is not seen until the entry expires.
            return await _cacheService.GetOrCreateAsync(nameof(GetLicenseInfo), async () =>
            {

                // A missing flag reads as false, which keeps the service offline-only and returns
                // whatever license is stored locally.
                bool tryLoadLicenseInfoFromServer = _applicationLocalStorage.GetValue<bool>(DataDomainName, "TryLoadLicenseInfoFromServer");

                // The server is asked only when nothing is stored locally; once a license is
                // saved, later calls never refresh it from here.
                if (LocalStorageLicenseInfo == null && tryLoadLicenseInfoFromServer)
                {
                    // Checked before logging in so a missing device identifier fails fast without
                    // a network call.
                    if (!_applicationLocalStorage.HasValue(DataDomainName, "DeviceLicenseUUID"))
                    {
                        throw new ConfigurationException($"When domain {DataDomainName} has value 'TryLoadLicenseInfoFromServer' set to 'true', {nameof(IApplicationLocalStorage)} must contains the value 'DeviceLicenseUUID' under domain '{DataDomainName}'");
                    }

                    // Login must come first because it sets the bearer header that the license
                    // request relies on.
                    await LoginApi();
                    var licInfoResult = await _apiClient.GetDeviceLicenseInfo(_applicationLocalStorage.GetValue<string>(DataDomainName, "DeviceLicenseUUID")!);
                    // Persisting the mapped result makes the license available offline on the next
                    // start.
                    LocalStorageLicenseInfo = _dataMapper.Map<DeviceLicenseInfo>(licInfoResult);
                }

                return LocalStorageLicenseInfo;
            }, TimeSpan.FromMinutes(30));

        }
        catch (Exception ex)
        {
            // Any failure, including configuration errors, is logged and swallowed; the caller
            // then gets the locally stored value, which may be null.
            _logger.LogError(ex, "Failed to get license info");
            return LocalStorageLicenseInfo;
        }

    }

    /// <summary>
    /// Verifies whether the current device is licensed.
    /// </summary>
    /// <returns>
    /// A <see cref="Task"/> that represents the asynchronous operation, containing <c>true</c> if the device is licensed; otherwise, <c>false</c>.
    /// </returns>
    public async Task<bool> IsDeviceLicensed()
    {
        // Only presence is checked; trial, activation and validity dates are not looked at here.
        return await GetLicenseInfo() != null;
    }

    /// <summary>
    /// Licenses the current device asynchronously with the specified license request parameters.
    /// </summary>
    /// <param name="input">The parameters required to license the device, including device and user information.</param>
    /// <returns>
    /// A <see cref="Task"/> that represents the asynchronous operation, containing <c>true</c> if the device was successfully licensed; otherwise, <c>false</c>.
    /// </returns>
    public async Task<bool> License(LicenseDeviceRequestParams input)
    {
        // Login before licensing so the licensing call carries a current bearer token.
        await LoginApi();
        var licensingApiResult = await _apiClient.LicenseDevice(input);
        // Overwrites any stored license; the cached GetLicenseInfo result still holds the old
        // value until it expires.
        LocalStorageLicenseInfo = _dataMapper.Map<DeviceLicenseInfo>(licensingApiResult);
        // Failures surface as exceptions rather than a false result, so this returns true whenever
        // it returns.
        return true;
    }

    /// <summary>
    /// Validates the license of the current device asynchronously based on the specified request parameters.
    /// </summary>
    /// <param name="request">The parameters to be used for validating the license, including device and user information.</param>
    /// <returns>
    /// A <see cref="Task"/> that represents the asynchronous operation, containing the <see cref="LicenseValidationResult"/> 
    /// indicating whether the license is valid and any associated validation message.
    /// </returns>
    public async Task<LicenseValidationResult> ValidateLicense(ValidateLicenseRequestParams request)
    {
        await LoginApi();
        var result = await _apiClient.ValidateLicense(request);
        return _dataMapper.Map<LicenseValidationResult>(result);
    }

    /// <summary>
    /// Credentials come from the Licensing domain and are separate from those used by the
    /// synchronization service.
    /// </summary>
    async Task LoginApi()
    {
        // The key checked is "Username", even though the message names 'UserName'.
        if (!_applicationLocalStorage.HasValue(DataDomainName, "Username"))
        {
            throw new ConfigurationException("IApplicationLocalStorage must contains the value 'UserName' under domain '" + DataDomainName + "'");
        }

        if (!_applicationLocalStorage.HasValue(DataDomainName, "Password"))
        {
            throw new ConfigurationException("IApplicationLocalStorage must contains the value 'Password' under domain '" + DataDomainName + "'");
        }

        var username = _applicationLocalStorage.GetValue<string>(DataDomainName, "Username")!;
        var password = _applicationLocalStorage.GetValue<string>(DataDomainName, "Password")!;
        await _apiClient.LoginAsync(new LicensingLoginRequestParams
        {
            UsernameOrEmail = username,
            Password = password
        });
    }
}
