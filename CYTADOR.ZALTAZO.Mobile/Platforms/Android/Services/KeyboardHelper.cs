/*
 * Android implementation of IKeyboardHelper that works on the current activity's window. It reads
 * and sets the soft-input adjust mode, translating between Android SoftInput flags and the app's
 * SoftInputMode, and hides the keyboard by clearing focus. With no current activity, reads return
 * None and writes do nothing.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Services.DeviceInfo;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Microsoft.Maui.ApplicationModel;
using SoftInput = Android.Views.SoftInput;

namespace CYTADOR.ZALTAZO.Mobile.Platforms.Android.Services;
internal class KeyboardHelper : IKeyboardHelper, ISingletonDependency
{
    public SoftInputMode GetSoftInput()
    {
        var activity = Platform.CurrentActivity;
        if (activity != null)
        {
            // Only the adjust bits are compared; state flags combined with them are ignored.
            var current = activity.Window.Attributes.SoftInputMode & SoftInput.MaskAdjust;
            // Example: AdjustResize combined with StateHidden masks to AdjustResize and returns
            // Resize, while AdjustNothing or unspecified returns None.
            return current switch
            {
                SoftInput.AdjustPan => SoftInputMode.Pan,
                SoftInput.AdjustResize => SoftInputMode.Resize,
                _ => SoftInputMode.None
            };
        }

        return SoftInputMode.None;
    }

    public void HideKeyboard()
    {
        var inputMethodManager = Platform.AppContext.GetSystemService(Context.InputMethodService) as InputMethodManager;
        if (inputMethodManager != null)
        {
            var activity = Platform.CurrentActivity;
            var currentFocus = activity?.CurrentFocus;
            // The token is null when nothing has focus; the hide request is still sent.
            var token = currentFocus?.WindowToken;
            
            inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
            activity?.Window.DecorView.ClearFocus();
        }
    }

    public void SetSoftInput(SoftInputMode softInputMode)
    {
        var activity = Platform.CurrentActivity;

        // None maps to AdjustUnspecified, so a later read of None can also stand for
        // AdjustNothing.
        var softInput = softInputMode switch
        {
            SoftInputMode.Pan => SoftInput.AdjustPan,
            SoftInputMode.Resize => SoftInput.AdjustResize,
            _ => SoftInput.AdjustUnspecified
        };

        if (activity != null)
        {
            activity.Window?.SetSoftInputMode(softInput);
        }
    }
}
