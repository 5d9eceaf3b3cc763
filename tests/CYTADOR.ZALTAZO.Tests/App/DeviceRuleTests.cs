/*
 * Each test installs MAUI Essentials over its own temporary folder, with a UI thread and host
 * connectivity, and Dispose stops that thread and deletes the folder. One test stores a licence
 * record through the preferences storage and reads it back under two namespaces. The other runs
 * both HTML converters on a paragraph sized in points.
 */
using CYTADOR.ZALTAZO.Mobile.Helpers;
using CYTADOR.ZALTAZO.Mobile.LocalStorage;
using CYTADOR.ZALTAZO.Mobile.Network;
using CYTADOR.ZALTAZO.Mobile.UI.Converters;
using DeviceHost;

namespace CYTADOR.ZALTAZO.Tests.App;

/// <summary>Rules that need the device's MAUI Essentials.</summary>
public class DeviceRuleTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so the GUID gives each test a
    /// separate folder for Essentials to use.
    /// </summary>
    readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zaltazo-essentials-" + Guid.NewGuid().ToString("N"))).FullName;
    readonly UiThread _uiThread = new();

    public DeviceRuleTests() => Essentials.Install(_folder, _uiThread, new HostConnectivity());

    [Fact]
    public void The_preferences_storage_round_trips_a_licence_and_keeps_domains_apart()
    {
        StorageNamespace.SetRootNamespace("CYTADOR.ZALTAZO.Mobile");
        var storage = new PreferencesApplicationStorage();
        var licence = new DeviceLicenseInfo { Id = 7, DeviceName = "Tablet 1", ValidToUtc = new DateTime(2027, 1, 31, 0, 0, 0, DateTimeKind.Utc), OfflineWarningEndDays = 30 };

        storage.SetValue(StorageNamespace.Licensing, "LocalStorageLicenseInfo", licence);

        var read = storage.GetValue<DeviceLicenseInfo>(StorageNamespace.Licensing, "LocalStorageLicenseInfo");
        // Comparing tuples checks all four fields in one assert; the short? cast gives the literal
        // 30 the same tuple element type as the property.
        Assert.Equal((7, "Tablet 1", licence.ValidToUtc, (short?)30), (read.Id, read.DeviceName, read.ValidToUtc, read.OfflineWarningEndDays));
        // The same key under another namespace must read as absent and as null.
        Assert.False(storage.HasValue(StorageNamespace.Synchronization, "LocalStorageLicenseInfo"));
        Assert.Null(storage.GetValue<DeviceLicenseInfo>(StorageNamespace.Synchronization, "LocalStorageLicenseInfo"));
    }

    [Theory]
    [InlineData(typeof(TextToHtmlConverter))]
    [InlineData(typeof(FaultCodeTextToHtmlConverter))]
    public void The_html_pages_turn_points_into_pixels_and_carry_the_stylesheet(Type converterType)
    {
        var converter = (IValueConverter)Activator.CreateInstance(converterType)!;

        var html = ((HtmlWebViewSource)converter.Convert("<p style=\"font-size: 12pt\">Reset</p>", typeof(object), null, null)!).Html;

        // 12pt is expected as 16px, which is 12 × 4/3.
        Assert.Contains("font-size: 16px", html);
        Assert.DoesNotContain("12pt", html);
        Assert.Contains("font-family: sans-serif", html);

        var fractional = ScreenRuleTests.InCommaCulture(() => ((HtmlWebViewSource)converter.Convert("<p style=\"font-size: 12.3pt\">Reset</p>", typeof(object), null, null)!).Html);
        // 12.3pt × 4/3 gives 16.4px, still written with a dot although de-DE writes decimals with
        // a comma.
        Assert.Contains("font-size: 16.4px", fractional);
    }

    public void Dispose()
    {
        _uiThread.Dispose();
        Directory.Delete(_folder, true);
    }
}
