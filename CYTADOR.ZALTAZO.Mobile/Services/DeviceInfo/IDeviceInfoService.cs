/*
 * Device identifier lookup and an asynchronous camera availability check.
 */
using System.Threading.Tasks;

namespace CYTADOR.ZALTAZO.Mobile.Services.DeviceInfo;

public interface IDeviceInfoService
{
    string GetIdentifier();
    Task<bool> HasCamera();
}
