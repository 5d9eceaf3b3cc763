/*
 * Declares fault code data sync: downloading to a path (version defaults to "latest"), server and
 * device versions, and last sync date.
 */
using System;
using System.Threading.Tasks;

namespace CYTADOR.ZALTAZO.Mobile.Network
{
    public interface ISynchronizationService
    {
        Task DownloadFaultCodesData(string savePath, string dataVersion = "latest");
        Task<bool> IsUpdateAvailable();
        DateTime? GetLastSyncDate();
        Task<string> GetServerDataVersion();
        string GetDeviceDataVersion();
    }
}
