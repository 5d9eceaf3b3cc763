using CYTADOR.ZALTAZO.Mobile.Application.Cache;
using CYTADOR.ZALTAZO.Mobile.Helpers;
using CYTADOR.ZALTAZO.Mobile.LocalStorage;
using CYTADOR.ZALTAZO.Mobile.Network.Api;
using CYTADOR.ZALTAZO.Mobile.Network.Exceptions;
using CYTADOR.ZALTAZO.DependencyInjection;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CYTADOR.ZALTAZO.Mobile.Network;

/// <summary>
/// Synchronization service to sync data from server to local storage
/// </summary>
public class SynchronizationService : ISynchronizationService, ITransientDependency
{
    /// <summary>
    /// Uses the general API client, which has its own login and token state apart from the
    /// licensing client.
    /// </summary>
    readonly IApiClient _apiClient;
    readonly IApplicationLocalStorage _applicationLocalStorage;
    readonly ICacheService _cacheService;

    public SynchronizationService(IApiClient apiClient, IApplicationLocalStorage applicationLocalStorage, ICacheService cacheService)
    {
        _apiClient = apiClient;
        _applicationLocalStorage = applicationLocalStorage;
        _cacheService = cacheService;
    }

    string DataDomainName => StorageNamespace.Synchronization;

    /// <summary>
    /// A missing value reads as default(DateTime), so a device that never synced reports year 1
    /// rather than null.
    /// </summary>
    DateTime LastSyncDate
    {
        get => _applicationLocalStorage.GetValue<DateTime>(DataDomainName, nameof(LastSyncDate));
        set => _applicationLocalStorage.SetValue<DateTime>(DataDomainName, nameof(LastSyncDate), value);
    }

    /// <summary>
    /// Null until the first successful download.
    /// </summary>
    string DeviceFaultCodesVersion
    {
        get => _applicationLocalStorage.GetValue<string>(DataDomainName, nameof(DeviceFaultCodesVersion));
        set => _applicationLocalStorage.SetValue<string>(DataDomainName, nameof(DeviceFaultCodesVersion), value);
    }



    /// <summary>
    /// Downloads fault code data from the server asynchronously.
    /// </summary>
    /// <param name="savePath">The local file path where the downloaded data should be saved.</param>
    /// <param name="dataVersion">The version of the fault code data to download. Default is "latest".</param>
    public async Task DownloadFaultCodesData(string savePath, string dataVersion = "latest")
    {
        // "latest" is resolved to a concrete version so the version string stored afterwards is a
        // real one.
        var syncDataVersion = dataVersion;
        if (syncDataVersion == "latest")
        {
            // GetServerDataVersion logs in itself, which is why the explicit login is needed only
            // in the other branch; it may return a value cached for up to 30 minutes.
            syncDataVersion = await GetServerDataVersion();
        }
        else
        {
            await LoginApi();
        }

        var responseContents = await _apiClient.GetFaultCodesDataAsync(new GetFaultCodesDataRequestParams
        {
            Version = syncDataVersion
        });

        // Creates the parent directory of savePath; a bare file name with no directory part would
        // give null here.
        Directory.CreateDirectory(Path.GetDirectoryName(savePath)!);

        // Disposing also covers a null stream, since a using statement skips disposal on null.
        using (responseContents)
        {
            ArchiveHelper.ExtractZipFromStream(responseContents, savePath, true);
        }

        // Version and sync time are written only after extraction succeeds, so a failed download
        // leaves the previous values in place.
        DeviceFaultCodesVersion = syncDataVersion;
        // Local time is stored, not UTC.
        LastSyncDate = DateTime.Now;
    }

    /// <summary>
    /// Checks if a new version of the fault code data is available asynchronously.
    /// </summary>
    /// <returns>A task representing the asynchronous operation, with a boolean value indicating whether an update is available.</returns>
    public async Task<bool> IsUpdateAvailable()
    {
        // Both sides are plain strings; any difference, including a null device version, counts as
        // an update.
        var serverDataVersion = await GetServerDataVersion();
        var deviceDataVersion = GetDeviceDataVersion();
        return serverDataVersion != deviceDataVersion;

    }

    /// <summary>
    /// Gets the date of the last successful synchronization.
    /// </summary>
    /// <returns>The date of the last sync as stored on the device.</returns>
    public DateTime? GetLastSyncDate()
    {
        return LastSyncDate;
    }

    public async Task<string> GetServerDataVersion()
    {
        // Cached for 30 minutes, so a version published within that window is not noticed until
        // the entry expires.
        return await _cacheService.GetOrCreateAsync(nameof(GetServerDataVersion), async () =>
        {
            await LoginApi();
            return await _apiClient.GetFaultCodesDataVersionAsync();
        }, TimeSpan.FromMinutes(30));
        
    }

    public string? GetDeviceDataVersion()
    {
        return DeviceFaultCodesVersion;
    }

    async Task LoginApi()
    {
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
        await _apiClient.LoginAsync(new LoginRequestParams
        {
            UsernameOrEmail = username,
            Password = password
        });
    }
}
