/*
 * Gives the app's version, build and platform from MAUI Essentials on each access. ReleaseDate is
 * parsed once, in the type initializer, from an assembly metadata entry, so a missing or
 * unparsable entry makes the class's first use throw.
 */
using System.Globalization;
using System.Reflection;

namespace CYTADOR.ZALTAZO.Mobile.Helpers;

public static class AppVersionHelper
{
    public static string AppVersion => AppInfo.Current.VersionString;

    public static string AppBuild => AppInfo.Current.BuildString;

    /// <summary>The build's time, stamped into the assembly by the build.</summary>
    public static DateTime ReleaseDate { get; } = DateTime.Parse(
        typeof(AppVersionHelper).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == nameof(ReleaseDate)).Value!,
        CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

    public static DevicePlatform Platform => DeviceInfo.Current.Platform;
}
