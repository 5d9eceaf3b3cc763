/*
 * Installs the virtual device's Essentials into MAUI's internal static setters by reflection.
 */
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace DeviceHost;

/// <summary>
/// MAUI Essentials of the device, handed to MAUI through the internal setters that its Android
/// layer calls.
/// </summary>
public static class Essentials
{
    public static void Install(string dataFolder, UiThread uiThread, HostConnectivity connectivity)
    {
        Hand(typeof(Preferences), "SetDefault", new JsonPreferences(Path.Combine(dataFolder, "preferences.json")));
        Hand(typeof(FileSystem), "SetCurrent", new HostFileSystem(dataFolder));
        Hand(typeof(Connectivity), "SetCurrent", connectivity);
        Hand(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        Hand(typeof(DeviceDisplay), "SetCurrent", new HostDeviceDisplay());
        Hand(typeof(Launcher), "SetDefault", new HostLauncher());
        Hand(typeof(AppInfo), "SetCurrent", new HostAppInfo());
        Hand(typeof(MainThread), "SetCustomImplementation", new Func<bool>(() => uiThread.IsCurrent), new Action<Action>(a => uiThread.Dispatch(a)));
        DispatcherProvider.SetCurrent(uiThread);
    }

    static void Hand(Type essential, string setter, params object[] implementation) =>
        essential.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, implementation);
}

/// <summary>Preferences kept in a JSON file, so they survive a restart.</summary>
sealed class JsonPreferences : IPreferences
{
    readonly string _file;
    readonly Dictionary<string, string?> _values;

    public JsonPreferences(string file)
    {
        _file = file;
        _values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string?>>(File.ReadAllText(file))! : new();
    }

    static string Key(string key, string? sharedName) => sharedName == null ? key : $"{sharedName}/{key}";

    public bool ContainsKey(string key, string? sharedName = null)
    {
        lock (_values) return _values.ContainsKey(Key(key, sharedName));
    }

    public void Remove(string key, string? sharedName = null) => Change(values => values.Remove(Key(key, sharedName)));

    /// <summary>
    /// Clears every key whatever sharedName is, whereas MAUI clears only the named shared store.
    /// </summary>
    public void Clear(string? sharedName = null) => Change(values => values.Clear());

    public void Set<T>(string key, T value, string? sharedName = null) =>
        Change(values => values[Key(key, sharedName)] = Convert.ToString(value, CultureInfo.InvariantCulture));

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        lock (_values)
        {
            return _values.TryGetValue(Key(key, sharedName), out var value) && value != null
                ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
        }
    }

    void Change(Action<Dictionary<string, string?>> change)
    {
        lock (_values)
        {
            change(_values);
            File.WriteAllText(_file, JsonSerializer.Serialize(_values));
        }
    }
}

sealed class HostFileSystem(string dataFolder) : IFileSystem
{
    public string CacheDirectory { get; } = Directory.CreateDirectory(Path.Combine(dataFolder, "cache")).FullName;

    public string AppDataDirectory { get; } = Directory.CreateDirectory(Path.Combine(dataFolder, "appdata")).FullName;

    /// <summary>
    /// Reads from the program's base folder, whereas MAUI reads from the app package.
    /// </summary>
    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) =>
        Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}

/// <summary>Online until switched; a switch raises ConnectivityChanged.</summary>
public sealed class HostConnectivity : IConnectivity
{
    NetworkAccess _networkAccess = NetworkAccess.Internet;

    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];

    public NetworkAccess NetworkAccess
    {
        get => _networkAccess;
        set
        {
            _networkAccess = value;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
        }
    }

    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;
}

sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => "Virtual phone";
    public string Manufacturer => "DeviceHost";
    public string Name => "ZALTAZO device";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

sealed class HostDeviceDisplay : IDeviceDisplay
{
    /// <summary>
    /// KeepScreenOn is only stored, and MainDisplayInfoChanged is never raised, unlike MAUI on a
    /// device.
    /// </summary>
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo { get; } = new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
}

sealed class HostLauncher : ILauncher
{
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    /// <summary>
    /// Only writes the target to the console, whereas MAUI's Launcher hands it to the system to
    /// open.
    /// </summary>
    public Task<bool> OpenAsync(Uri uri)
    {
        Console.WriteLine($"[launcher] {uri}");
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request)
    {
        Console.WriteLine($"[launcher] {request.File?.FullPath}");
        return Task.FromResult(true);
    }

    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

sealed class HostAppInfo : IAppInfo
{
    public string PackageName => "com.cytador.zaltazo";
    public string Name => "ZALTAZO";
    public string VersionString => Version.ToString(3);
    public Version Version => typeof(CYTADOR.ZALTAZO.Mobile.MauiProgram).Assembly.GetName().Version!;
    public string BuildString => Version.Revision.ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// Does nothing, whereas MAUI opens the app's system settings page.
    /// </summary>
    public void ShowSettingsUI() { }
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}
