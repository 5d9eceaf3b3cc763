/*
 * Keyboard contract; SoftInputMode values are app-defined, not Android flag values, so
 * KeyboardHelper translates between them.
 */
namespace CYTADOR.ZALTAZO.Mobile.Services.DeviceInfo;

public enum SoftInputMode
{
    None = 0,
    Pan = 5,
    Resize = 10
}

public interface IKeyboardHelper
{
    void HideKeyboard();
    void SetSoftInput(SoftInputMode softInputMode);
    SoftInputMode GetSoftInput();
}
