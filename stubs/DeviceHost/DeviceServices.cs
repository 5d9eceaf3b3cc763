/*
 * The identifier is a GUID kept in the data folder. A camera is always reported, keyboard hiding
 * does nothing, and orientation is only stored.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Services;
using CYTADOR.ZALTAZO.Mobile.Services.DeviceInfo;

namespace DeviceHost;

/// <summary>The device identifier, kept in the data folder, and a camera.</summary>
public class HostDeviceInfoService : IDeviceInfoService, ISingletonDependency
{
    public string GetIdentifier()
    {
        var file = Path.Combine(VirtualDevice.DataFolder, "device-id");
        if (!File.Exists(file))
        {
            File.WriteAllText(file, Guid.NewGuid().ToString());
        }
        return File.ReadAllText(file);
    }

    public Task<bool> HasCamera() => Task.FromResult(true);
}

public class HostKeyboardHelper : IKeyboardHelper, ISingletonDependency
{
    SoftInputMode _softInputMode = SoftInputMode.Pan;

    public void HideKeyboard() { }

    public void SetSoftInput(SoftInputMode softInputMode) => _softInputMode = softInputMode;

    public SoftInputMode GetSoftInput() => _softInputMode;
}

public class HostDeviceOrientationService : IDeviceOrientationService, ISingletonDependency
{
    DisplayOrientation _orientation = DisplayOrientation.Portrait;

    public void SetDeviceOrientation(DisplayOrientation displayOrientation) => _orientation = displayOrientation;
}
