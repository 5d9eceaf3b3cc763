/*
 * Contract for requesting a MAUI display orientation from platform code.
 */
using Microsoft.Maui.Devices;

namespace CYTADOR.ZALTAZO.Mobile.Services;

public interface IDeviceOrientationService
{
    void SetDeviceOrientation(DisplayOrientation displayOrientation);
}
