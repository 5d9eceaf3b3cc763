/*
 * Bindable form state for licensing a device: the entered code, device name, OS and user email,
 * plus error messages for the code, device name and email (none for the OS). The error messages
 * have no counterpart in LicenseDeviceRequestParams, so the mapper ignores them when building this
 * view model from a request.
 */
using Prism.Mvvm;

namespace CYTADOR.ZALTAZO.Mobile.Models.ViewModels;

public class LicenseDeviceParamsViewModel : BindableBase
{
    private string _code;
    private string _deviceName;
    private string _userEmail;
    private string _deviceOs;
    /// <summary>
    /// The error-message fields stay null until set; SetProperty notifies bound views when they
    /// change.
    /// </summary>
    private string _deviceNameErrorMessage;
    private string _userEmailErrorMessage;
    private string _codeErrorMessage;

    public string Code
    {
        get => _code;
        set => SetProperty(ref _code, value);
    }

    public string DeviceName
    {
        get => _deviceName;
        set => SetProperty(ref _deviceName, value);
    }

    public string DeviceOs
    {
        get => _deviceOs;
        set => SetProperty(ref _deviceOs, value);
    }

    public string UserEmail
    {
        get => _userEmail;
        set => SetProperty(ref _userEmail, value);
    }

    public string DeviceNameErrorMessage
    {
        get => _deviceNameErrorMessage;
        set => SetProperty(ref _deviceNameErrorMessage, value);
    }

    public string UserEmailErrorMessage
    {
        get => _userEmailErrorMessage;
        set => SetProperty(ref _userEmailErrorMessage, value);
    }

    public string CodeErrorMessage
    {
        get => _codeErrorMessage;
        set => SetProperty(ref _codeErrorMessage, value);
    }
}
