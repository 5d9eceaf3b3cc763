/*
 * End-to-end tests of the app's jobs. Each test starts an AppSession, sometimes seeding the
 * device's storage with the EULA answer, a licence or a last sync date. It then waits for the
 * expected popups and pages and taps the commands bound on their view models. Answer closes a
 * dialog through its apply or cancel command, and SynchronisedSearch dismisses the start-up banner
 * to reach the search page of a licensed device.
 */
using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Network;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.ViewModels;
using CYTADOR.ZALTAZO.Mobile.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Views;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Pages;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace CYTADOR.ZALTAZO.Tests.Jobs;

/// <summary>One test a job, on the device stand-in against the FaultCodeServer.</summary>
public class JobTests
{
    /// <summary>
    /// Text the licence server's refusal dialog is expected to contain.
    /// </summary>
    const string Refusal = "Please contact device manager";
    /// <summary>The start-up validation's banner when the licence server answers with an error.</summary>
    const string ServerErrorBanner = "The system will synchronise with data received";

    static Task Answer(AppSession session, PopupPage dialog, bool agree)
    {
        var viewModel = (DialogBaseViewModel)dialog.BindingContext;
        return session.Tap(agree ? viewModel.ApplyCommand : viewModel.CancelCommand);
    }

    /// <summary>From the start of a licensed device to the search page with the data synchronised.</summary>
    static async Task<SearchPageViewModel> SynchronisedSearch(AppSession session)
    {
        // A licensed device first shows this banner; tapping outside it lets start-up continue to
        // the search page.
        await session.TapOutside(await session.UntilPopup(ServerErrorBanner));
        var search = await session.UntilPage<SearchPage>();
        return (SearchPageViewModel)search.BindingContext;
    }

    [Fact]
    public async Task Start_agreeing_to_the_eula_leads_an_unlicensed_device_to_licensing()
    {
        await using var session = await AppSession.StartAsync();

        await Answer(session, await session.UntilPopup("End User License Agreement"), agree: true);

        await session.UntilPage<AuthPage>();
    }

    [Fact]
    public async Task Start_disagreeing_with_the_eula_stops_on_the_start_page()
    {
        await using var session = await AppSession.StartAsync();

        await Answer(session, await session.UntilPopup("End User License Agreement"), agree: false);

        await session.UntilPopup("You must agree to the EULA");
        Assert.IsType<StartPage>(await session.OnUi(() => session.Device.CurrentPage));
    }

    [Fact]
    public async Task License_checks_the_form_and_shows_the_licence_server_refusal()
    {
        await using var session = await AppSession.StartAsync(storage => storage.SetValue(Mobile.Helpers.StorageNamespace.AppSettings, "EndUserLicenseAgreement", true));
        var page = await session.UntilPage<AuthPage>();
        var viewModel = (AuthPageViewModel)page.BindingContext;
        var form = viewModel.LicenseDeviceParams;

        await session.OnUi(() => form.Code = "lic-42");
        // The form normalises the code: lowercase is uppercased and the hyphen dropped, so
        // 'lic-42' reads back as 'LIC42'.
        Assert.Equal("LIC42", form.Code);
        await session.OnUi(() => form.Code = null);

        await session.Tap(viewModel.LicenseDeviceCommand);
        // With the form empty, every field reports an error and no popup opens, so nothing was
        // sent.
        Assert.All(new[] { form.DeviceNameErrorMessage, form.UserEmailErrorMessage, form.CodeErrorMessage }, Assert.NotNull);
        Assert.Empty(session.Device.Popups);

        await session.Tap(viewModel.ScanCodeCommand);
        // Scanning adds a camera view to the page. Raising a detection on that view fills the code
        // and turns scanning off.
        var camera = await session.Until(() => page.GetVisualTreeDescendants().OfType<CameraBarcodeReaderView>().FirstOrDefault(), "the camera view");
        await session.OnUi(() => { camera.RaiseBarcodesDetected([new BarcodeResult("LIC42CODE")]); return true; });
        Assert.Equal(("LIC42CODE", false), (form.Code, viewModel.IsScanning));

        form.DeviceName = "Tablet 1";
        form.UserEmail = "mechanic@example.com";
        await session.Tap(viewModel.LicenseDeviceCommand);
        // The scanned code passes validation, so the refusal that follows comes from the licence
        // server while the app stays on AuthPage.
        Assert.Null(form.CodeErrorMessage);

        var refusal = await session.UntilPopup("The licence is refused");
        Assert.Contains(Refusal, ((DialogBaseViewModel)refusal.BindingContext).Message);
        Assert.IsType<AuthPage>(await session.OnUi(() => session.Device.CurrentPage));
    }

    [Fact]
    public async Task Sync_downloads_the_data_of_the_server()
    {
        await using var session = await AppSession.StartAsync(storage => AppSession.Licensed(storage));

        var search = await SynchronisedSearch(session);

        Assert.StartsWith("Reset procedures are given for reference only", search.Disclaimer);
        var synchronization = session.Device.Services.GetRequiredService<ISynchronizationService>();
        // After synchronising, the device's data version equals the version the server reports.
        Assert.Equal(await synchronization.GetServerDataVersion(), synchronization.GetDeviceDataVersion());
    }

    [Fact]
    public async Task Search_finds_fault_codes_by_the_words_of_their_message_and_opens_their_documentation()
    {
        await using var session = await AppSession.StartAsync(storage => AppSession.Licensed(storage));
        var search = await SynchronisedSearch(session);

        await session.Tap(search.DoSearchCommand, "eng oil");
        var found = await session.Until(() => search.FoundFaultCodes.FirstOrDefault(), "a search result");
        Assert.Equal("79-00-00", Assert.Single(search.FoundFaultCodes).ATA);

        // Opening and leaving the documentation twice checks that the same result opens again
        // after going back.
        for (var time = 0; time < 2; time++)
        {
            await session.Tap(search.ItemSelectedCommand, found);
            var documentation = (DocumentationPageViewModel)(await session.UntilPage<DocumentationPage>()).BindingContext;
            Assert.Same(found, documentation.FaultCode);
            await session.Tap(documentation.GoBackCommand);
            await session.UntilPage<SearchPage>();
        }

        // A search with no match leaves the results empty and shows the no-recommendations popup.
        await session.Tap(search.DoSearchCommand, "hydraulic");
        await session.UntilPopup("No recommendations found");
        Assert.Empty(search.FoundFaultCodes);
    }

    [Fact]
    public async Task Search_on_a_device_never_synced_says_so()
    {
        // The server is started with another password, so the banner shows twice and must be
        // dismissed each time before the search page appears. The device then has no synchronised
        // data to search.
        await using var session = await AppSession.StartAsync(storage => AppSession.Licensed(storage), serverPassword: "another password");
        await session.TapOutside(await session.UntilPopup(ServerErrorBanner));
        await session.TapOutside(await session.UntilPopup(ServerErrorBanner));
        var search = (SearchPageViewModel)(await session.UntilPage<SearchPage>()).BindingContext;

        await session.Tap(search.DoSearchCommand, "eng oil");

        await session.UntilPopup("Application is not synchronised");
    }

    [Fact]
    public async Task Offline_a_late_sync_is_warned_and_a_too_old_one_stops_the_app()
    {
        // Offline, with the last sync 7 days ago, which falls between the 5 and 10 warning days
        // set by Licensed. The expected '3 days' matches 10 minus 7. After the connection popup,
        // search still opens.
        await using (var session = await AppSession.StartAsync(storage => AppSession.Licensed(storage, lastSyncDaysAgo: 7), online: false))
        {
            await session.TapOutside(await session.UntilPopup("3 days"));
            await session.TapOutside(await session.UntilPopup("Missing internet connection"));
            await session.UntilPage<SearchPage>();
        }

        // At 12 days the sync is past the 10-day end, so the app shows the outdated-data popup and
        // stays on SyncPage.
        await using (var session = await AppSession.StartAsync(storage => AppSession.Licensed(storage, lastSyncDaysAgo: 12), online: false))
        {
            await session.UntilPopup("Internal data is very outdated");
            Assert.IsType<SyncPage>(await session.OnUi(() => session.Device.CurrentPage));
        }
    }
}
