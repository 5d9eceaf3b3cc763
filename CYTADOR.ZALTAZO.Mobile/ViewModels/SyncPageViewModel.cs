/*
 * Runs the data synchronization step between startup and search. On arrival it downloads new fault
 * code data when online; when offline it checks how long the app has gone without a sync and warns
 * or blocks. It then moves to the search page and, through the callback that page invokes, starts
 * listening for connectivity changes. If the offline period has expired it stays here with a
 * warning dialog and a handler that returns to the start page once internet is back.
 */
using System;
using System.Threading.Tasks;
using CYTADOR.ZALTAZO.Mobile.Models.Exceptions;
using CYTADOR.ZALTAZO.Mobile.Models.Prism;
using CYTADOR.ZALTAZO.Mobile.Network;
using CYTADOR.ZALTAZO.Mobile.Network.Exceptions;
using CYTADOR.ZALTAZO.Mobile.Services.AppInfo;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;
using CYTADOR.ZALTAZO.Mobile.ViewModels.Base;
using CYTADOR.ZALTAZO.Mobile.Utils.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Networking;
using Prism.Navigation;
using static CYTADOR.ZALTAZO.Mobile.Utils.Extensions.ExceptionExtensions;
using CYTADOR.ZALTAZO.Mobile.LocalStorage;
using DryIoc;
using CYTADOR.ZALTAZO.Mobile.Application.Network.Exceptions;
using CYTADOR.ZALTAZO.Mobile.Extensions;
using CYTADOR.ZALTAZO.Mobile.Application.Exceptions;
using CYTADOR.ZALTAZO.Mobile.Application.Utils;

namespace CYTADOR.ZALTAZO.Mobile.ViewModels
{
    public class SyncPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Defaults used when the license info has no OfflineWarningStartDays or
        /// OfflineWarningEndDays. Warnings start 7 days after the last sync, and past 60 days the
        /// data counts as expired.
        /// </summary>
        public const int WARNING_DAYS_OFFLINE = 7;
        const int DISABLE_APP_DAYS_OFFLINE = 60;

        #region Services
        private readonly ISynchronizationService _synchronizationService;
        private readonly IApplicationInfoService _applicationInfoService;
        private readonly IApplicationLocalStorage _applicationLocalStorage;
        private readonly ILicensingService _licensingServices;
        private readonly ILogger _logger;
        private readonly DebounceExecutionService _debounceExecutionService;
        #endregion

        #region Constructors  
        public SyncPageViewModel(BaseServices baseServices
            , ISynchronizationService synchronizationService
            , IApplicationInfoService applicationInfoService
            , IApplicationLocalStorage applicationLocalStorage
            , ILicensingService licensingServices
            , ILogger<SyncPageViewModel> logger
            , DebounceExecutionService debounceExecutionService)
        : base(baseServices)
        {

            _synchronizationService = synchronizationService;
            _applicationInfoService = applicationInfoService;
            _applicationLocalStorage = applicationLocalStorage;
            _licensingServices = licensingServices;
            _debounceExecutionService = debounceExecutionService;
            _logger = logger;
        }
        #endregion

        /// <summary>
        /// Async void override. Failures other than an expired offline period are only sent to
        /// error tracking, and the user stays on this page with no navigation.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
    
            try
            {
                // Get the data only if there is an active internet connection
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    await SynchronizeData();
                }
                else
                {
                    // When offline this can throw OfflinePeriodExpiredException, which skips the
                    // navigation below.
                    await ShowLicenseOfflinePeriodWarning();
                }

                // SearchPageViewModel.OnNavigatedTo runs this callback, so the connectivity
                // handler is attached only once the search page has been reached.
                await _navigationService.NavigateAsync(ApplicationNavigation.SearchPage, new NavigationParameters
                {
                    {
                        NavParamName.Callback, () =>
                        {
                            Connectivity.Current.ConnectivityChanged += OnConnectivityChanged;
                        }
                    }
                });
            }
            catch (OfflinePeriodExpiredException ex)
            {
               
                await _uiMessagingService.ShowDialog(L["Warning"], ex.Message);
                // Keeps the user here until connectivity returns; the handler then detaches itself
                // and restarts from the start page.
                Connectivity.Current.ConnectivityChanged += OfflinePeriodExpiredConnectivityChanged;
            }
            catch (Exception ex)
            {
                ex.DispatchToErrorTrackingSystem();
            }
        }

        /// <summary>
        /// Losing internet runs the offline warning again; regaining it syncs only if an update is
        /// available. An OfflinePeriodExpiredException thrown by the warning falls to the general
        /// catch, where it is tracked and logged rather than shown as a dialog.
        /// </summary>
        private async void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {

            try
            {
                await _debounceExecutionService.DebounceAsync();
                if (e.NetworkAccess != NetworkAccess.Internet)
                {
                    await ShowLicenseOfflinePeriodWarning();
                    return;
                }

                // Check if there is pending to sync
                if (await _synchronizationService.IsUpdateAvailable())
                {
                    await SynchronizeData();
                }
            }
            catch (DebounceExecutionException)
            {
                // A newer connectivity change superseded this one
                return;
            }
            catch (InternetConnectivityException ce)
            {
                _logger.LogError(ce, "Failed to synchronize data");
            }
            catch (ServerErrorException ex)
            {
                if (ex is UnexpectedServerErrorException)
                {
                    ex.DispatchToErrorTrackingSystem();
                }

                _logger.LogError(ex, "Failed to synchronize data");
            }
            catch (Exception ex)
            {
                ex.DispatchToErrorTrackingSystem();
                _logger.LogError(ex, "Failed to synchronize data");
            }
        }

        private async void OfflinePeriodExpiredConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {

            try
            {

                await _debounceExecutionService.DebounceAsync();

                if (e.NetworkAccess == NetworkAccess.Internet)
                {
                    // Detaches itself before navigating, so later connectivity changes no longer
                    // trigger the restart.
                    Connectivity.Current.ConnectivityChanged -= OfflinePeriodExpiredConnectivityChanged;
                    await _navigationService.NavigateAsync(ApplicationNavigation.StartPage);
                }
            }
            catch (DebounceExecutionException)
            {
                // It happend a debounce execution so is better to return 
                return;
            }


        }

        /// <summary>
        /// Throws OfflinePeriodExpiredException when there has never been a sync or the allowed
        /// days are exceeded. Otherwise, once the warning period has started, it shows a countdown
        /// banner, and then the no-updates banner either way. Example with no license overrides and
        /// a last sync at midnight ten days ago: 10 is not above 60, the warning opened at day 7,
        /// and daysRemaining is 60 - 10 = 50.
        /// </summary>
        private async Task ShowLicenseOfflinePeriodWarning()
        {

            var lastSyncDate = _synchronizationService.GetLastSyncDate();
            var now = DateTime.Now.TrimHourMinSec();
            var deviceInfo = await _licensingServices.GetLicenseInfo();

            var offlineWarningEndDays = deviceInfo.OfflineWarningEndDays ?? DISABLE_APP_DAYS_OFFLINE;

            // A null last sync date counts as expired. With the default limit, 61 or more whole
            // days also counts as expired, while exactly 60 still passes.
            if (lastSyncDate is null || (now - lastSyncDate.Value.TrimHourMinSec()).Days > offlineWarningEndDays)
            {
                throw new OfflinePeriodExpiredException(string.Format(L["DataOutDate"], offlineWarningEndDays));
            }

            var showWarningFrom = lastSyncDate.Value.AddDays(deviceInfo.OfflineWarningStartDays ?? WARNING_DAYS_OFFLINE).TrimHourMinSec();
            var showWarningTo = lastSyncDate.Value.AddDays(offlineWarningEndDays).TrimHourMinSec();

            if (now >= showWarningFrom)
            {
                var diasFromLastsync = (int)(now - lastSyncDate.Value).TotalDays;
                // Days from the last sync to the end of the window, minus the days already
                // elapsed; on or after the last day this is zero or less and the "today" message
                // is used.
                var daysRemaining = (int)(showWarningTo - lastSyncDate.Value).TotalDays - diasFromLastsync;
                string message;

                if (daysRemaining > 0)
                {
                    message = string.Format(L["ConnectDays"], daysRemaining);
                }
                else
                {
                    message = L["ConnectDaysToday"];
                }

                await _uiMessagingService.ShowTimeOutBanner(new BannerOptions()
                {
                    Title = L["InternetConnection"],
                    Message = message,
                    TimeOut = TimeSpan.FromSeconds(5)
                });
            }

            // Shown whether or not the countdown banner appeared.
            await _uiMessagingService.ShowTimeOutBanner(new BannerOptions
            {
                Title = L["InternetConnection"],
                Message = L["MissingInternetNoUpdates"],
                TimeOut = TimeSpan.FromSeconds(5)

            });

        }


        /// <summary>
        /// Shows a loading banner while checking for an update and returns if there is none.
        /// Otherwise a second banner shows the server data version while the fault code data for
        /// that version downloads. Connectivity, server and other failures each end in a
        /// five-second banner and are not rethrown.
        /// </summary>
        private async Task SynchronizeData()
        {

            try
            {

                IBanner loadingBanner;
                var hasUpdate = false;

                loadingBanner = await _uiMessagingService.ShowLoadingBanner(L["CheckingDataVersion"]);
                await using (loadingBanner)
                {
                    hasUpdate = await _synchronizationService.IsUpdateAvailable();
                }

                if (!hasUpdate)
                {
                    return;
                }

                loadingBanner = await _uiMessagingService.ShowLoadingBanner(L["PendingSync"]);

                await using (loadingBanner)
                {


                    var dataVersion = await _synchronizationService.GetServerDataVersion();
                    loadingBanner.Message = string.Format(L["Loading"], dataVersion);

                    // Download the file
                    await _synchronizationService.DownloadFaultCodesData(_applicationInfoService.FaultCodesData, dataVersion);
             
                }
            }
            catch (InternetConnectivityException)
            {
                await _uiMessagingService.ShowTimeOutBanner(new BannerOptions
                {
                    Title = L["InternetConnection"],
                    Message = L["MissingInternetNoUpdates"] ?? "",
                    TimeOut = TimeSpan.FromSeconds(5)

                });
            }
            catch (ServerErrorException ex)
            {
                // Only the unexpected subtype goes to error tracking; every server error shows the
                // same banner as the general case.
                if(ex is UnexpectedServerErrorException)
                {
                    ex.DispatchToErrorTrackingSystem();
                }

                await _uiMessagingService.ShowTimeOutBanner(new BannerOptions
                {
                    Title = L["DataSync"],
                    Message = L["CantLoadData"] + Environment.NewLine + L["PleaseContactDeviceManager"],
                    TimeOut = TimeSpan.FromSeconds(5)

                });
            }
            catch (Exception ex)
            {
                ex.DispatchToErrorTrackingSystem();
                await _uiMessagingService.ShowTimeOutBanner(new BannerOptions
                {
                    Title = L["DataSync"],
                    Message = L["CantLoadData"] + Environment.NewLine + L["PleaseContactDeviceManager"],
                    TimeOut = TimeSpan.FromSeconds(5)

                });
            }

        }

    }
}
