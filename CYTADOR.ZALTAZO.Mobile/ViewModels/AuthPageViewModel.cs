/*
 * View model of the device licensing page. The user enters a device name, company code and email,
 * or scans the code. Licensing maps the form into a request, adds the device identifier and
 * platform, validates it, sends it and moves to the sync page. When a device management config is
 * read on arrival, the form is filled from it and the same licensing runs at once in silent mode.
 * Validation errors become per-field messages. Connectivity failures show a five-second banner;
 * other failures show a dialog, and unexpected ones also go to error tracking.
 */
using System.Windows.Input;
using CYTADOR.ZALTAZO.Mobile.Application.Network.Exceptions;
using CYTADOR.ZALTAZO.Mobile.DataMapper;
using CYTADOR.ZALTAZO.Mobile.MDM;
using CYTADOR.ZALTAZO.Mobile.Models.Prism;
using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Network;
using CYTADOR.ZALTAZO.Mobile.Network.Exceptions;
using CYTADOR.ZALTAZO.Mobile.Services.DeviceInfo;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;
using CYTADOR.ZALTAZO.Mobile.Utils.Extensions;
using CYTADOR.ZALTAZO.Mobile.Utils.Validation;
using CYTADOR.ZALTAZO.Mobile.ViewModels.Base;
using Prism.Navigation;

namespace CYTADOR.ZALTAZO.Mobile.ViewModels
{
    public class AuthPageViewModel : BasePageViewModel
    {
        #region Services
        private readonly ILicensingService _licensingService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IMobileConfigReader _mobileConfigReader;
        private readonly IDataMapper _dataMapper;
        #endregion

        #region Binding Properties
        private LicenseDeviceParamsViewModel _licenseDeviceParams = new LicenseDeviceParamsViewModel();
        private bool _isScanning;
        /// <summary>
        /// Set only when a config was read; nothing here sets it back to false.
        /// </summary>
        private bool _isSilentMode;

        public LicenseDeviceParamsViewModel LicenseDeviceParams
        {
            get => _licenseDeviceParams;
            set => SetProperty(ref _licenseDeviceParams, value);
        }

        public bool IsScanning
        {
            get => _isScanning;
            set => SetProperty(ref _isScanning, value);
        }

        public bool IsSilentMode
        {
            get => _isSilentMode;
            set => SetProperty(ref _isSilentMode, value);
        }

        public ICommand LicenseDeviceCommand { get; }
        public ICommand ScanCodeCommand { get; }
        public ICommand CodeScannedResultCommand { get; }
        public ICommand CancelScanningCommand { get; }
        #endregion

        #region Constructors
        public AuthPageViewModel(BaseServices baseServices
                                , ILicensingService licensingService
                                , IDeviceInfoService deviceInfoService
                                , IMobileConfigReader mobileConfigReader
                                , IDataMapper dataMapper)
        : base(baseServices)
        {
            _licensingService = licensingService;
            _deviceInfoService = deviceInfoService;
            _mobileConfigReader = mobileConfigReader;
            _dataMapper = dataMapper;

            // Command does not await the returned task, so failures inside LicenseDevice's try are
            // handled there, not by the caller.
            LicenseDeviceCommand = new Command(async () => await LicenseDevice());
            ScanCodeCommand = new Command(ScanCode);
            CodeScannedResultCommand = new Command<string>(CodeScanned);
            // Only hides the scanner; a code already on the form stays.
            CancelScanningCommand = new Command(() => IsScanning = false);
        }
        #endregion

        #region Prism Navigation LifeCycle
        /// <summary>
        /// As async void, this returns to Prism at the first await, so navigation completes while
        /// silent licensing is still running.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Device management hands over the form: the device is licensed without the user.
            var mobileConfig = _mobileConfigReader.Read();
            if (mobileConfig != null)
            {
                IsSilentMode = true;
                LicenseDeviceParams.DeviceName = mobileConfig.DeviceName;
                LicenseDeviceParams.Code = mobileConfig.CompanyCode;
                LicenseDeviceParams.UserEmail = mobileConfig.Email;
                // Takes the same path as the button, so in silent mode too, validation messages,
                // banners and dialogs show as they would for a user.
                await LicenseDevice();
            }
        }
        #endregion

        #region Command event handlers
        private async Task LicenseDevice()
        {
            var request = _dataMapper.Map<LicenseDeviceParamsViewModel, LicenseDeviceRequestParams>(LicenseDeviceParams);
            request.UUID = _deviceInfoService.GetIdentifier();
            // Taken from MAUI at request time, e.g. "Android" for DevicePlatform.Android.
            request.DeviceOs = DeviceInfo.Current.Platform.ToString();

            var validation = new LicenseDeviceRequestValidator().Validate(request);
            // Gives the first message for that property, or null when it has none. A field
            // corrected since the last try therefore loses its old message, even when the request
            // as a whole is still invalid.
            string FirstError(string propertyName) => validation.Errors.FirstOrDefault(e => e.PropertyName == propertyName)?.ErrorMessage;
            LicenseDeviceParams.DeviceNameErrorMessage = FirstError(nameof(request.DeviceName));
            LicenseDeviceParams.UserEmailErrorMessage = FirstError(nameof(request.UserEmail));
            LicenseDeviceParams.CodeErrorMessage = FirstError(nameof(request.Code));
            // Returns before the banner and the request; the messages just set are all the user
            // gets.
            if (!validation.IsValid)
            {
                return;
            }

            try
            {
                // await using disposes the banner whether License returns or throws, so it is gone
                // before the sync page or the error dialog appears.
                var loadingBanner = await _uiMessagingService.ShowLoadingBanner(L["LicensingDevice"]);
                await using (loadingBanner)
                {
                    await _licensingService.License(request);
                }
                // Runs only after License succeeds; a navigation failure falls to the general
                // catch below.
                await _navigationService.NavigateAsync(ApplicationNavigation.SyncPage);
            }
            catch (InternetConnectivityException ex)
            {
                await _uiMessagingService.ShowTimeOutBanner(new BannerOptions
                {
                    Title = L["License"],
                    Message = ex.Message + Environment.NewLine + L["PleaseContactDeviceManager"],
                    TimeOut = TimeSpan.FromSeconds(5)
                });
            }
            catch (Exception ex)
            {
                // A ServerErrorException that is not an UnexpectedServerErrorException is kept out
                // of error tracking. An UnexpectedServerErrorException is dispatched, and so is
                // any exception of another type.
                if (ex is not ServerErrorException || ex is UnexpectedServerErrorException)
                {
                    ex.DispatchToErrorTrackingSystem();
                }
                await _uiMessagingService.ShowDialog(L["License"], ex.Message + Environment.NewLine + L["PleaseContactDeviceManager"]);
            }
        }

        /// <summary>
        /// Turns scanning on only when the device reports a camera; otherwise nothing happens and
        /// no message is shown.
        /// </summary>
        private async void ScanCode()
        {
            if (await _deviceInfoService.HasCamera())
            {
                IsScanning = true;
            }
        }

        private void CodeScanned(string code)
        {
            // A blank read is ignored and the scanner stays open, so it cannot wipe a code already
            // entered.
            if (!string.IsNullOrWhiteSpace(code))
            {
                LicenseDeviceParams.Code = code;
                IsScanning = false;
            }
        }
        #endregion
    }
}
