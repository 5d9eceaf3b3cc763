/*
 * Android device queries: an identifier read from the secure ANDROID_ID setting, and whether any
 * camera feature is present.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using Android.Provider;

namespace CYTADOR.ZALTAZO.Mobile.Services.DeviceInfo;

class DeviceInfoService : IDeviceInfoService, ISingletonDependency
{
    public string GetIdentifier() => Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);   

    /// <summary>
    /// The check runs synchronously; Task.FromResult only fits it to the asynchronous interface.
    /// </summary>
    public Task<bool> HasCamera() => Task.FromResult(Android.App.Application.Context.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureCameraAny));
}
