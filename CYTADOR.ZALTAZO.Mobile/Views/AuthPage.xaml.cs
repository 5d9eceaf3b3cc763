/*
 * Switches the soft-input mode to Resize while this page is shown and restores the earlier mode
 * when it is left, and strips non-alphanumeric characters from entry text as it is typed.
 */
using CYTADOR.ZALTAZO.Mobile.Services.DeviceInfo;
using CYTADOR.ZALTAZO.Mobile.Utils;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;

namespace CYTADOR.ZALTAZO.Mobile.Views;

public partial class AuthPage : ContentPage
{
    private readonly IKeyboardHelper _keyboardHelper;
    /// <summary>
    /// Mode in effect when the page was built, restored on leaving so other pages keep their own
    /// setting.
    /// </summary>
    private readonly SoftInputMode _currentSoftInputMode;
    public AuthPage()
    {
        InitializeComponent();

        _keyboardHelper = ServicesProviderUtil.GetService<IKeyboardHelper>();
        _currentSoftInputMode = _keyboardHelper.GetSoftInput();
    }

    public bool IsPhoneIdiom => DeviceInfo.Idiom == DeviceIdiom.Phone;

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);
        // Resize is set on every arrival, so returning to the page applies it again.
        _keyboardHelper.SetSoftInput(SoftInputMode.Resize);
    }

    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        base.OnNavigatedFrom(args);
        _keyboardHelper.SetSoftInput(_currentSoftInputMode);
    }

    private void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Handler may be attached to any control; only Entry senders with text are filtered.
        if (sender is Entry entry && e.NewTextValue != null)
        {
            // keep only letters and digits of the new text
            string newText = new string(e.NewTextValue.Where(c => char.IsLetterOrDigit(c)).ToArray());

            // update entry text if it has changed
            if (entry.Text != newText)
            {
                // This assignment raises TextChanged again with the filtered text; for "a-b" the
                // second pass sees "ab" unchanged and takes the else branch.
                entry.Text = newText;
            }
            else
            {
                // Runs only once the text holds letters and digits alone.
                UpperCaseConverter.Convert(entry, newText);
            }
        }
    }
}
