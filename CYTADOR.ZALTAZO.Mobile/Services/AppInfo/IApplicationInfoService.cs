/*
 * Read-only application facts: data folder, fault-code data, version strings and build.
 */
namespace CYTADOR.ZALTAZO.Mobile.Services.AppInfo;

public interface IApplicationInfoService
{
    string AppDataFolder { get; }
    string FaultCodesData { get; }
    string VersionWithDate { get; }
    string Version { get; }
    string Build { get; }
}
