/*
 * Decides where the app goes at startup. After a short delay it makes sure the license agreement
 * is accepted, then asks the licensing service whether the device is licensed. A licensed device
 * with internet has its license validated online and goes to the auth page if the license is
 * invalid, otherwise to the sync page; a licensed device that is offline goes straight to sync. An
 * unlicensed device goes to the auth page when online, or else waits for connectivity with a
 * banner and a debounced handler.
 */
using System.Threading.Tasks;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.Types;
using CYTADOR.ZALTAZO.Mobile.Helpers;
using CYTADOR.ZALTAZO.Mobile.MDM;
using CYTADOR.ZALTAZO.Mobile.Models.Prism;
using CYTADOR.ZALTAZO.Mobile.Network;
using CYTADOR.ZALTAZO.Mobile.Network.Exceptions;
using CYTADOR.ZALTAZO.Mobile.Services.AppSettings;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;
using CYTADOR.ZALTAZO.Mobile.Services.DeviceInfo;
using CYTADOR.ZALTAZO.Mobile.ViewModels.Base;
using CYTADOR.ZALTAZO.Mobile.Utils.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Networking;
using Prism.Commands;
using Prism.Navigation;
using CYTADOR.ZALTAZO.Mobile.Utils;
using CYTADOR.ZALTAZO.Mobile.Application.Network.Exceptions;
using CYTADOR.ZALTAZO.Mobile.Application.Utils;
using CYTADOR.ZALTAZO.Mobile.Application.Exceptions;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs;

namespace CYTADOR.ZALTAZO.Mobile.ViewModels
{
    public class StartPageViewModel : BasePageViewModel
    {

        #region Services
        private readonly ILicensingService _licensingService;
        private readonly IAppSettingsService _appSettingsService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IMobileConfigReader _mobileConfigReader;
        private readonly DebounceExecutionService _debounceExecutionService;

        #endregion

        #region Variables  
        private readonly OneTimeCodeExecutor _oneTimeCodeExecutor = new();
        #endregion

        #region Constructors  
        public StartPageViewModel(BaseServices baseServices
                                , ILicensingService licensingService
                                , IAppSettingsService appSettingsService
                                , IDeviceInfoService deviceInfoService
                                , IMobileConfigReader mobileConfigReader
                                , DebounceExecutionService debounceExecutionService)
        : base(baseServices)
        {
            _licensingService = licensingService;
            _appSettingsService = appSettingsService;
            _deviceInfoService = deviceInfoService;
            _mobileConfigReader = mobileConfigReader;
            _debounceExecutionService = debounceExecutionService;
        }
        #endregion

        #region Prism Navigation LifeCycle
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Detaches the handler attached by HandleUnlicensedDevice; removing a handler that was
            // never attached has no effect in C#.
            Connectivity.Current.ConnectivityChanged -= OnConnectivityChanged;
        }

        /// <summary>
        /// OnAppearing can fire each time the page is shown; StartPageLogic is routed through
        /// _oneTimeCodeExecutor instead of being called directly.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();

            await _oneTimeCodeExecutor.Execute(StartPageLogic);
        }
        #endregion

        private async Task StartPageLogic()
        {
            
            await Task.Delay(500);

            // Check if the license agreement has been accepted
            if (!_appSettingsService.EndUserLicenseAgreement)
            {
                // The dialog result is stored straight into the setting. An acceptance skips this
                // branch on later starts, and a rejection stops startup here with no navigation.
                _appSettingsService.EndUserLicenseAgreement = await HandleEulaAgreement();
                if (!_appSettingsService.EndUserLicenseAgreement)
                {
                    return;
                }
            }

            // Check if the device is licensed
            if (await _licensingService.IsDeviceLicensed())
            {
                await HandleLicensedDevice();
            }
            else
            {
                await HandleUnlicensedDevice();
            }
        }

        private async Task<bool> HandleEulaAgreement()
        {
           
            // When the mobile config reader returns a configuration, the agreement counts as
            // accepted without a dialog; the user is asked only when there is none.
            if (_mobileConfigReader.Read() == null)
            {

                var eulaDialog = new EulaDialogPageViewModel();
                var result = await _uiMessagingService.ShowDialog(eulaDialog);

                if (!result)
                {
                    // A rejection shows an informational dialog before returning false.
                    await _uiMessagingService.ShowDialog(L["Eula"], L["EulaRejected"]);
                    return false;
                }
            }

            return true;
        }
        
        private async Task HandleLicensedDevice()
        {

            // Online validation runs only with full internet access; with any other NetworkAccess
            // value a licensed device goes to the sync page unvalidated.
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var licenseValid = await ValidateLicense();

                // Link is broken, must re-enter in the active directory from the beginning
                if (!licenseValid)
                {
                    await _navigationService.NavigateAsync(ApplicationNavigation.AuthPage);
                    return;
                }
            }


            await _navigationService.NavigateAsync(ApplicationNavigation.SyncPage);
        }

        /// <summary>
        /// Returns the server's verdict when the call completes, and shows a license dialog with
        /// the server's message when the license is invalid. If the call fails for any reason, the
        /// error is shown and logged and the method returns true, so HandleLicensedDevice goes on
        /// to the sync page instead of the auth page.
        /// </summary>
        private async Task<bool> ValidateLicense()
        {

            Exception error = null;
   
            try
            {
                var loadingBanner = await _uiMessagingService.ShowLoadingBanner(L["LicensingDevice"]);
                await using (loadingBanner)
                {
                    // The device identifier from the device info service is sent as the UUID.
                    var isValid = await _licensingService.ValidateLicense(new ValidateLicenseRequestParams
                    {
                        UUID = _deviceInfoService.GetIdentifier()
                    });

                    if (!isValid.IsValid)
                    {
                        await ShowLicenseError(isValid.ErrorMessage);
                    }

                    return isValid.IsValid;
                }

                
            }
            catch (InternetConnectivityException ex)
            {
                await ShowConnectivityError(ex.Message);
                error = ex;

            }
            catch (ServerErrorException ex)
            {
                // Only the unexpected subtype goes to error tracking; all server errors show the
                // same banner and are logged below.
                if(ex is UnexpectedServerErrorException)
                {
                    ex.DispatchToErrorTrackingSystem();
                }

                await ShowServerError();
                error = ex;
            }
            catch (Exception ex)
            {
                ex.DispatchToErrorTrackingSystem();
                await ShowServerError();
                error = ex;

            }

            if (error != null)
            {
                // The logger is resolved through the service provider here rather than injected.
                ServicesProviderUtil.GetService<ILogger<StartPageViewModel>>()
                                    .LogError(error, "Failed to validate license");
                return true;
            }

            return false;
        }

        private async Task HandleUnlicensedDevice()
        {
            // When offline, the handler is attached before the banner is awaited, so a
            // reconnection during the banner still triggers navigation.
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                await _navigationService.NavigateAsync(ApplicationNavigation.AuthPage);
            }
            else
            {
                Connectivity.Current.ConnectivityChanged += OnConnectivityChanged;
                await ShowUnlicensedDeviceBanner();
            }
        }

        /// <summary>
        /// Async void event handler. The debounce call either completes or throws
        /// DebounceExecutionException, which drops this event. Only a change to Internet access
        /// navigates to the auth page.
        /// </summary>
        private async void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {

            try
            {
                await _debounceExecutionService.DebounceAsync();

                if (e.NetworkAccess == NetworkAccess.Internet)
                {
                    await _navigationService.NavigateAsync(ApplicationNavigation.AuthPage);
                }

            }
            catch (DebounceExecutionException)
            {
                return;
            }



        }

        #region Private methods  

        /// <summary>
        /// Appends the localized line asking the user to contact the device manager to the
        /// server-supplied message.
        /// </summary>
        private async Task ShowLicenseError(string errorMessage)
        {
            await _uiMessagingService.ShowDialog(
                   L["License"],
                   errorMessage + Environment.NewLine + L["PleaseContactDeviceManager"]);
        }

        /// <summary>
        /// Uses the exception's own message and shows it for five seconds.
        /// </summary>
        private async Task ShowConnectivityError(string message)
        {
            await _uiMessagingService.ShowTimeOutBanner(new BannerOptions
            {
                Title = L["License"],
                Message = message + Environment.NewLine + L["PleaseContactDeviceManager"],
                TimeOut = TimeSpan.FromSeconds(5)
            });
        }

        private async Task ShowServerError()
        {
            await _uiMessagingService.ShowTimeOutBanner(new BannerOptions
            {
                Title = L["License"],
                Message = L["CantLoadData"] + Environment.NewLine + L["PleaseContactDeviceManager"],
                TimeOut = TimeSpan.FromSeconds(5)
            });
        }

        /// <summary>
        /// Stays for 30 seconds, longer than the other five-second banners, while the connectivity
        /// handler waits for internet.
        /// </summary>
        private async Task ShowUnlicensedDeviceBanner()
        {
            await _uiMessagingService.ShowTimeOutBanner(new BannerOptions
            {
                Title = L["License"],
                Message = L["AppNotRegisterged"],
                TimeOut = TimeSpan.FromSeconds(30)
            });
        }
        #endregion
    }
}
