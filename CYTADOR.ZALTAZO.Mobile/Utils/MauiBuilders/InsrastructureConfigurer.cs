/*
 * Startup setup for storage, stored service settings and named HTTP clients.
 * InitializeInsrastructure points local storage at the app's root namespace. SetServiceVariables
 * takes the built container, so it can only run once the container exists; it writes licensing and
 * sync login values and the device identifier into local storage. ConfigureHttpClients registers
 * two named clients, one for the main API and one for the license API.
 */
using CYTADOR.ZALTAZO.Mobile.Helpers;
using CYTADOR.ZALTAZO.Mobile.LocalStorage;
using CYTADOR.ZALTAZO.Mobile.Services.DeviceInfo;
using DryIoc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace CYTADOR.ZALTAZO.Mobile.Utils.MauiBuilders;

public static class InsrastructureConfigurer
{
    public static MauiAppBuilder InitializeInsrastructure(this MauiAppBuilder builder)
    {
        // Set root storage namespace
        StorageNamespace.SetRootNamespace(AppNamespaceResolver.RootNamespace);

        return builder;
    }

    /// <summary>
    /// Each call overwrites the values stored under these keys.
    /// </summary>
    public static  void SetServiceVariables(IContainer container)
    {
        var localStorageService = container.GetService<IApplicationLocalStorage>();
        var deviceInfoService = container.GetService<IDeviceInfoService>();

        // Licensing
        localStorageService.SetValue(StorageNamespace.Licensing, "Username", "<LICENSE_API_USERNAME>");
        localStorageService.SetValue(StorageNamespace.Licensing, "Password", "<LICENSE_API_PASSWORD>");
        localStorageService.SetValue(StorageNamespace.Licensing, "TryLoadLicenseInfoFromServer", true);
        // The license UUID is the identifier returned by the device info service.
        localStorageService.SetValue(StorageNamespace.Licensing, "DeviceLicenseUUID", deviceInfoService.GetIdentifier());

        // Synchronization
        localStorageService.SetValue(StorageNamespace.Synchronization, "Username", "<SYNC_USERNAME>");
        localStorageService.SetValue(StorageNamespace.Synchronization, "Password", "<SYNC_PASSWORD>");
    }

    public static IServiceCollection ConfigureHttpClients(this IServiceCollection services)
    {
        services.BuildServiceProvider();

        // These names are the keys used later to request the clients from IHttpClientFactory, so
        // the names must match exactly.
        services.ConfigureApiHttpClient("IApiClient")
                .ConfigureLicenseApiHttpClient("ILicenseApiClient");

        return services;
    }

    public static IServiceCollection ConfigureApiHttpClient(this IServiceCollection services, string name)
    {
        services.AddHttpClient(name, (sp, client) => {
            
            client.Timeout = TimeSpan.FromMinutes(5);
            // Uses the ZALTAZO_API_URL environment variable when it is set, otherwise a fixed
            // default; relative request paths resolve against this address.
            client.BaseAddress = new Uri(Environment.GetEnvironmentVariable("ZALTAZO_API_URL") ?? "https://docs-server.example/");
            client.DefaultRequestHeaders.Add("clientinfo-platform", "ZALTAZO_APPLICATION");
            // The build date is sent in UTC with invariant culture, so the header format does not
            // depend on the device's locale.
            client.DefaultRequestHeaders.Add("clientinfo-buildDateUTC", AppVersionHelper.ReleaseDate.ToUniversalTime().ToString(System.Globalization.CultureInfo.InvariantCulture));
            client.DefaultRequestHeaders.Add("User-Agent", "ZALTAZO_APPLICATION");
        });

        return services;
    }

    public static IServiceCollection ConfigureLicenseApiHttpClient(this IServiceCollection services, string name)
    {        
        services.AddHttpClient(name, (sp, client) => {
            
            // Differs from the API client in three ways: a two-minute timeout, its own
            // base-address variable and an extra Abp.TenantId header with the value 8.
            client.Timeout = TimeSpan.FromMinutes(2);
            client.BaseAddress = new Uri(Environment.GetEnvironmentVariable("ZALTAZO_LICENSE_API_URL") ?? "https://license-server.example/api/");
            client.DefaultRequestHeaders.Add("clientinfo-platform", "ZALTAZO_APPLICATION");
            client.DefaultRequestHeaders.Add("Abp.TenantId", 8.ToString());
            client.DefaultRequestHeaders.Add("clientinfo-buildDateUTC", AppVersionHelper.ReleaseDate.ToUniversalTime().ToString(System.Globalization.CultureInfo.InvariantCulture));
            client.DefaultRequestHeaders.Add("User-Agent", "ZALTAZO_APPLICATION");
        });

        return services;
    }
}
