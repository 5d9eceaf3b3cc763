/*
 * Applies a requested display orientation to the current Android activity by mapping it to a
 * ScreenOrientation. Only Portrait and Landscape are mapped. Any other value, or no current
 * activity, leaves the orientation unchanged.
 */
using System.Collections.Generic;
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Services;
using Android.Content.PM;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

namespace CYTADOR.ZALTAZO.Mobile.Platforms.Android.Services;

public class DeviceOrientationService : IDeviceOrientationService, ISingletonDependency
{
    public void SetDeviceOrientation(DisplayOrientation displayOrientation)
    {
        var activity = ActivityStateManager.Default.GetCurrentActivity();
        if (activity != null && _androidDisplayOrientationMap.TryGetValue(displayOrientation, out var screenOrientation))
        {
            // Overrides the FullSensor default from the activity attribute until another value is
            // set.
            activity.RequestedOrientation = screenOrientation;
        }
    }

    private static readonly IReadOnlyDictionary<DisplayOrientation, ScreenOrientation>
        _androidDisplayOrientationMap =
            new Dictionary<DisplayOrientation, ScreenOrientation>
            {
                { DisplayOrientation.Portrait, ScreenOrientation.Portrait },
                { DisplayOrientation.Landscape, ScreenOrientation.Landscape },
            };
}
