/*
 * Reports application facts on each read: the platform app-data directory, a fault-code index
 * folder beneath it, and version, build and release-date strings taken from AppVersionHelper.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Helpers;
using Microsoft.Maui.Storage;

namespace CYTADOR.ZALTAZO.Mobile.Services.AppInfo;

public class ApplicationInfoService : IApplicationInfoService, ISingletonDependency
{
    public string AppDataFolder  => FileSystem.Current.AppDataDirectory;
    /// <summary>
    /// Resolves to AppDataDirectory/FaultCodes/Lucene_Indexes.
    /// </summary>
    public string FaultCodesData  => Path.Combine(AppDataFolder, "FaultCodes", "Lucene_Indexes");
    /// <summary>
    /// Joins version and release date with an underscore, e.g. "2.1" and "0415" give "2.1_0415".
    /// </summary>
    public string VersionWithDate => $"{AppVersionHelper.AppVersion}_{AppVersionHelper.ReleaseDate}";
    public string Version => AppVersionHelper.AppVersion;
    public string Build => AppVersionHelper.AppBuild;
}
