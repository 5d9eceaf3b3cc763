/*
 * Runs one end-to-end session. It starts the fault-code server in process, writes a .env file with
 * the server's URLs into the test base folder, optionally seeds the device's preferences, and then
 * starts the virtual device on its own data folder. Tests drive the app through OnUi, Until and
 * Tap, which all run on the device's UI thread. DisposeAsync undoes these steps, removing the
 * folder and the .env file and clearing both URL environment variables.
 */
using System.Windows.Input;
using CYTADOR.ZALTAZO.Mobile.Helpers;
using CYTADOR.ZALTAZO.Mobile.LocalStorage;
using CYTADOR.ZALTAZO.Mobile.Network;
using CYTADOR.ZALTAZO.Mobile.Utils;
using DeviceHost;
using FaultCodeServer;
using Microsoft.AspNetCore.Builder;
using Mopups.Pages;

namespace CYTADOR.ZALTAZO.Tests.Jobs;

/// <summary>
/// The FaultCodeServer in-process on a free loopback port, the .env in the app's base folder pointing
/// at it, and the app started on the device stand-in with its own data folder.
/// </summary>
sealed class AppSession : IAsyncDisposable
{
    readonly string _folder = Path.Combine(Path.GetTempPath(), "zaltazo-device-" + Guid.NewGuid().ToString("N"));
    WebApplication _server = null!;
    /// <summary>
    /// Every session uses this one path, which the assembly's disabled test parallelization keeps
    /// from being written twice at once.
    /// </summary>
    static readonly string EnvFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".env");

    public VirtualDevice Device { get; private set; } = null!;

    /// <summary>What a licensed device keeps: the EULA answer and its licence.</summary>
    public static void Licensed(IApplicationLocalStorage storage, int lastSyncDaysAgo = 0)
    {
        storage.SetValue(StorageNamespace.AppSettings, "EndUserLicenseAgreement", true);
        storage.SetValue(StorageNamespace.Licensing, "LocalStorageLicenseInfo", new DeviceLicenseInfo
        {
            Id = 1, IsActive = true, IsActivated = true, DeviceName = "Tablet 1", OfflineWarningStartDays = 5, OfflineWarningEndDays = 10,
        });
        // With the default of 0, no last sync date is stored at all.
        if (lastSyncDaysAgo > 0)
        {
            storage.SetValue(StorageNamespace.Synchronization, "LastSyncDate", DateTime.Now.AddDays(-lastSyncDaysAgo));
        }
    }

    public static async Task<AppSession> StartAsync(Action<IApplicationLocalStorage>? deviceSetup = null, bool online = true, string serverPassword = "<SYNC_PASSWORD>")
    {
        var session = new AppSession();
        session._server = await FaultCodeServerApp.StartAsync("--Credentials:Username", "<SYNC_USERNAME>", "--Credentials:Password", serverPassword);
        var url = session._server.Urls.First();
        // Both URLs are taken from the server's first bound address, and the licence API sits
        // under /api/.
        File.WriteAllText(EnvFile, $"ZALTAZO_API_URL={url}/\nZALTAZO_LICENSE_API_URL={url}/api/\n");

        var connectivity = new HostConnectivity { NetworkAccess = online ? NetworkAccess.Internet : NetworkAccess.None };
        if (deviceSetup != null)
        {
            // Seeding installs the essentials on the session's data folder, so the values land
            // where the device later reads them. The UI thread used for seeding is disposed before
            // the device starts.
            using var uiThread = new UiThread();
            Essentials.Install(session._folder, uiThread, connectivity);
            // Set before deviceSetup writes, so its keys are made under the app's root namespace.
            StorageNamespace.SetRootNamespace(AppNamespaceResolver.RootNamespace);
            deviceSetup(new PreferencesApplicationStorage());
        }
        session.Device = await VirtualDevice.StartAsync(session._folder, connectivity);
        return session;
    }

    public Task<T> OnUi<T>(Func<T> function) => Device.UiThread.InvokeAsync(function);

    /// <summary>Waits, with a time limit, until probe gives a value.</summary>
    public async Task<T> Until<T>(Func<T?> probe, string what, int seconds = 30) where T : class
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        // Polls every 50 ms, running the probe on the UI thread, and treats null as "keep
        // waiting". With the default 30 seconds, the probe runs at most about 600 times before a
        // TimeoutException.
        while (DateTime.UtcNow < deadline)
        {
            if (await OnUi(probe) is { } value)
            {
                return value;
            }
            await Task.Delay(50);
        }
        throw new TimeoutException($"Waited {seconds} s for {what}");
    }

    public Task<TPage> UntilPage<TPage>() where TPage : Page => Until(() => Device.CurrentPage as TPage, typeof(TPage).Name);

    public Task<PopupPage> UntilPopup(string text) =>
        Until(() => Device.Popups.LastOrDefault(p => p.BindingContext is CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.IPopupable popup && $"{popup.Title}\n{popup.Message}".Contains(text)), $"a popup with '{text}'");

    /// <summary>The user's tap on what a page binds to a command.</summary>
    public Task Tap(ICommand command, object? parameter = null) => OnUi(() => { command.Execute(parameter); return true; });

    /// <summary>A tap outside a popup.</summary>
    public Task TapOutside(PopupPage popup) => OnUi(() => popup.SendBackgroundClick());

    public async ValueTask DisposeAsync()
    {
        // The device is disposed first, then the server, and the files are removed last.
        Device.Dispose();
        await _server.DisposeAsync();
        Directory.Delete(_folder, true);
        File.Delete(EnvFile);
        Environment.SetEnvironmentVariable("ZALTAZO_API_URL", null);
        Environment.SetEnvironmentVariable("ZALTAZO_LICENSE_API_URL", null);
    }
}
