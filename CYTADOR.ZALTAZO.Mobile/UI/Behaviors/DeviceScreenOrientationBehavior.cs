/*
 * Exposes the device's display orientation as a bindable property on a behavior attached to an
 * Image. On attach it subscribes to the main display's change event and runs the handler once with
 * the current display info, and detaching unsubscribes. On the desktop idiom the property is
 * forced to Landscape, whatever orientation is reported.
 */
using Microsoft.Maui.Devices;

namespace CYTADOR.ZALTAZO.Mobile.UI.Behaviors;
/// <summary>
/// A behavior that updates a ScreenOrientation property with the device's screen orientation.
/// </summary>
public class DeviceScreenOrientationBehavior : Behavior<Image>
{
    /// <summary>
    /// Gets or sets the screen orientation.
    /// </summary>
    public DisplayOrientation ScreenOrientation
    {
        get => (DisplayOrientation)GetValue(ScreenOrientationProperty);
        set => SetValue(ScreenOrientationProperty, value);
    }


    protected override void OnAttachedTo(Image bindable)
    {
        base.OnAttachedTo(bindable);
        DeviceDisplay.Current.MainDisplayInfoChanged += Current_MainDisplayInfoChanged;
        // Without this initial call, the property would keep its Portrait default until the first
        // display change.
        Current_MainDisplayInfoChanged(this, new DisplayInfoChangedEventArgs(DeviceDisplay.Current.MainDisplayInfo));
    }


    protected override void OnDetachingFrom(Image bindable)
    {
        base.OnDetachingFrom(bindable);
        DeviceDisplay.Current.MainDisplayInfoChanged -= Current_MainDisplayInfoChanged;
    }

    private void Current_MainDisplayInfoChanged(object? sender, DisplayInfoChangedEventArgs e)
    {
        if (DeviceInfo.Current.Idiom == DeviceIdiom.Desktop)
        {
            ScreenOrientation = DisplayOrientation.Landscape;
            return;
        }
        ScreenOrientation = e.DisplayInfo.Orientation;
    }
    /// <summary>
    /// Identifies the ScreenOrientation bindable property.
    /// </summary>
    public static readonly BindableProperty ScreenOrientationProperty = BindableProperty.Create(
                                                                            nameof(ScreenOrientation),
                                                                            typeof(DisplayOrientation),
                                                                            typeof(DeviceScreenOrientationBehavior),
                                                                            DisplayOrientation.Portrait);
}
