using CYTADOR.ZALTAZO.Mobile;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Pages;
using Mopups.Services;

namespace DeviceHost;

/// <summary>
/// Starts the app as MainApplication does on the phone: MauiProgram.CreateMauiApp() on the UI
/// thread, IPlatformApplication.Current, the window from IApplication.CreateWindow with a
/// MauiContext, reported created and activated. Its screen is one console line per page shown and
/// per popup pushed or popped.
/// </summary>
public sealed class VirtualDevice : IPlatformApplication, IDisposable
{
    VirtualDevice(UiThread uiThread, HostConnectivity connectivity)
    {
        UiThread = uiThread;
        Connectivity = connectivity;
    }

    /// <summary>The data folder of the running device.</summary>
    public static string DataFolder { get; private set; } = "";

    public UiThread UiThread { get; }
    public HostConnectivity Connectivity { get; }
    public IServiceProvider Services { get; private set; } = null!;
    public IApplication Application { get; private set; } = null!;
    public Window Window { get; private set; } = null!;

    public IReadOnlyList<PopupPage> Popups => MopupService.Instance.PopupStack;

    /// <summary>The page on top: the last modal page, or the window's page.</summary>
    public Page CurrentPage => Window.Page!.Navigation.ModalStack.LastOrDefault() ?? Window.Page!;

    public static async Task<VirtualDevice> StartAsync(string dataFolder, HostConnectivity? connectivity = null)
    {
        DataFolder = Directory.CreateDirectory(dataFolder).FullName;
        var device = new VirtualDevice(new UiThread(), connectivity ?? new HostConnectivity());
        await device.UiThread.InvokeAsync(() =>
        {
            Essentials.Install(DataFolder, device.UiThread, device.Connectivity);
            MopupService.Instance.Pushed += ShowPopup;
            MopupService.Instance.Popped += ClosePopup;

            var mauiApp = MauiProgram.CreateMauiApp();
            device.Services = mauiApp.Services;
            device.Application = mauiApp.Services.GetRequiredService<IApplication>();
            IPlatformApplication.Current = device;
            ((Application)device.Application).PageAppearing += ShowPage;

            var window = device.Application.CreateWindow(new ActivationState(new MauiContext(mauiApp.Services)));
            window.Created();
            window.Activated();
            device.Window = (Window)window;
            return true;
        });
        return device;
    }

    static void ShowPage(object? sender, Page page) => Console.WriteLine($"[screen] page {page.GetType().Name}: {page.Title}");

    static void ShowPopup(object? sender, PopupPage popup) => Console.WriteLine($"[screen] popup {Describe(popup)}");

    static void ClosePopup(object? sender, PopupPage popup) => Console.WriteLine($"[screen] popup closed {Describe(popup)}");

    static string Describe(PopupPage popup) =>
        popup.BindingContext is IPopupable popupable ? $"{popupable.Title}: {popupable.Message}" : popup.GetType().Name;

    public void Dispose()
    {
        MopupService.Instance.PopAllAsync().Wait();
        MopupService.Instance.Pushed -= ShowPopup;
        MopupService.Instance.Popped -= ClosePopup;
        UiThread.Dispose();
    }
}
