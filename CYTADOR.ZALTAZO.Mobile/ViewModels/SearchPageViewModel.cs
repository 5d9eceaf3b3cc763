/*
 * Backs the fault code search page. The search command looks up the text in the Message field of
 * the fault code data and maps the hits into FoundFaultCodes. Choosing an item sets
 * SelectedFaultCode, and the change notification for that property opens the documentation page.
 * While the page is shown it listens for OpenUrlEvent and runs any Callback action passed by the
 * page that navigated here.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using CYTADOR.ZALTAZO.Mobile.DataMapper;
using CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors;
using CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors.Exceptions;
using CYTADOR.ZALTAZO.Mobile.FaultCodes.Search;
using CYTADOR.ZALTAZO.Mobile.Models.Prism;
using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Services.AppInfo;
using CYTADOR.ZALTAZO.Mobile.Services.DeviceInfo;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;
using CYTADOR.ZALTAZO.Mobile.ViewModels.Base;
using Microsoft.Maui.Controls;
using Prism.Commands;
using Prism.Navigation;

namespace CYTADOR.ZALTAZO.Mobile.ViewModels
{
    public class SearchPageViewModel : BasePageViewModel
    {

        #region Services
        private readonly IApplicationInfoService _applicationInfoService;
        private readonly IFaultCodeSearcher _faultCodeSearcher;
        private readonly IDataMapper _dataMapper;
        private readonly IKeyboardHelper _keyboardHelper;
        private readonly IFaultCodesDataAccessor _faultCodeDataAccessor;

        #endregion

        #region Commands direct binding

        /// <summary>
        /// Defines what is performed when user search button is tapped
        /// </summary>      
        public ICommand DoSearchCommand { get; set; }

        /// <summary>
        /// Defines what is performed when user taps on a single fault code item
        /// </summary>
        public ICommand ItemSelectedCommand { get; set; }

        #endregion

        #region Binding Properties
        private FaultCodeViewModel _selectedFaultCode;
        private bool _searchEnabled;
        private string _disclaimer;

        /// <summary>
        /// Determines whether the user can perform the search
        /// </summary>
        public bool SearchEnabled
        {
            get { return _searchEnabled; }
            set { SetProperty(ref _searchEnabled, value); }
        }

        /// <summary>
        /// Starts empty so the list has a source before the first search; DoSearch clears it and
        /// then replaces it with a new instance.
        /// </summary>
        private ObservableCollection<FaultCodeViewModel> _foundFaultCodes = new ObservableCollection<FaultCodeViewModel>();

        /// <summary>
        /// Turned off while navigation to the documentation page is in progress and turned back on
        /// afterwards.
        /// </summary>
        private bool _showDocumentationCommandEnabled = true;

        public bool ShowDocumentationCommandEnabled
        {
            get { return _showDocumentationCommandEnabled; }
            set { SetProperty(ref _showDocumentationCommandEnabled, value); }
        }

        public ObservableCollection<FaultCodeViewModel> FoundFaultCodes
        {
            get { return _foundFaultCodes; }
            set
            {
                SetProperty(ref _foundFaultCodes, value);
            }
        }

        public FaultCodeViewModel SelectedFaultCode
        {
            get { return _selectedFaultCode; }
            set { SetProperty(ref _selectedFaultCode, value); }
        }

        public string Disclaimer
        {
            get { return _disclaimer; }
            set { SetProperty(ref _disclaimer, value); }
        }

        #endregion


        #region Constructors

        public SearchPageViewModel(BaseServices baseServices
                                , IFaultCodesDataAccessor faultCodeDataAccessor
                                , IApplicationInfoService applicationInfoService
                                , IFaultCodeSearcher faultCodeSearcher
                                , IDataMapper dataMapper
                                , IKeyboardHelper keyboardHelper)
           : base(baseServices)
        {

            _faultCodeDataAccessor = faultCodeDataAccessor;
            _applicationInfoService = applicationInfoService;
            _faultCodeSearcher = faultCodeSearcher;
            _dataMapper = dataMapper;
            _keyboardHelper = keyboardHelper;
            // ItemSelected only sets SelectedFaultCode; the navigation itself starts from
            // OnPropertyChanged.
            ItemSelectedCommand = new Command<FaultCodeViewModel>(ItemSelected);
            DoSearchCommand = new DelegateCommand<string>(DoSearch);
        }
        #endregion
 
        /// <summary>
        /// A non-null SelectedFaultCode starts ShowDocumentation, whether it was set by the command
        /// or directly by a binding. The base call runs first, so the notification is raised before
        /// navigation starts.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            if (args.PropertyName == nameof(SelectedFaultCode) && SelectedFaultCode != null)
            {
                ShowDocumentation(SelectedFaultCode);
            }
        }

        #region Prism Navigation LifeCycle
        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            // Falls back to the localized Disclaimer string when the data accessor returns null
            // for the current fault code data.
            Disclaimer = _faultCodeDataAccessor.GetDisclaimer(_applicationInfoService.FaultCodesData) ?? L["Disclaimer"];
            SearchEnabled = true;
            Title = "CYTADOR Cockpit and Cabin Reset Procedure (ZALTAZO)";
        }

        private void OnDeepLinking(string uri)
        {

        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // A Callback in the parameters runs after base handling; SyncPageViewModel passes one
            // that attaches its connectivity handler once this page is reached.
            base.OnNavigatedTo(parameters);

            // Execute callback
            parameters.GetValue<Action>(NavParamName.Callback)?.Invoke();

            // Paired with the Unsubscribe in OnNavigatedFrom, so the handler is attached only
            // while this page is navigated to.
            _eventAggregator.GetEvent<Models.Events.OpenUrlEvent>().Subscribe(OnDeepLinking);

            // Clearing the backing field raises no notification and opens no page. Because the
            // stored value is now null, picking the same item again differs from it, so
            // SetProperty fires again and navigation repeats.
            _selectedFaultCode = null;
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            
            _eventAggregator.GetEvent<Models.Events.OpenUrlEvent>().Unsubscribe(OnDeepLinking);
        }

        #endregion

        #region Command event handlers
        /// <summary>
        /// Runs as async void from the command, so only FaultCodesSourceNotFoundException is caught
        /// here. The finally re-enables search on every path, including text too short to search.
        /// </summary>
        private async void DoSearch(string text)
        {

            try
            {

                SearchEnabled = false;
                FoundFaultCodes.Clear();

                // check if min number of words to search match
                const int minWordSearchSize = 2;
                // Searches only if at least one space-separated piece has two or more characters.
                // "a bc" qualifies through "bc", while "a b" or blank text leaves the list cleared
                // and shows nothing.
                if (!string.IsNullOrWhiteSpace(text) && text.Split(" ").Any(w => w.Length >= minWordSearchSize))
                {
                    var loadingBanner = await _uiMessagingService.ShowLoadingBanner(L["Searching"]);
                    // The loading banner's lifetime covers only the lookup and mapping; the
                    // no-result banner is shown after it is disposed.
                    await using(loadingBanner)
                    {
                        // The query targets only the Message field and uses the text as entered.
                        var queryBuilder = new PerFieldLookupQueryBuilder(new[] { "Message" }, text);
                        var items = _faultCodeSearcher.LookupSearch(_applicationInfoService.FaultCodesData, queryBuilder);

                        FoundFaultCodes = new ObservableCollection<FaultCodeViewModel>(_dataMapper.Map<List<FaultCodeViewModel>>(items));
                    }

                    // Checks the newly assigned collection; an empty result shows a five-second
                    // alert banner.
                    if (!FoundFaultCodes.Any())
                    {
                        var opt = new SearchPageBannerOptions
                        {
                            Title = L["Alert"],
                            Message = L["NoSearchResult"],
                            TimeOut = TimeSpan.FromSeconds(5),

                        };
                        await _uiMessagingService.ShowTimeOutBanner(opt);
                    }
                }
            }
            catch (FaultCodesSourceNotFoundException)
            {
                // A missing fault code data source is reported with the not-synced message instead
                // of failing the command.
                await _uiMessagingService.ShowTimeOutBanner(new SearchPageBannerOptions { Message = L["AppNotSynced"] });
            }
            finally
            {
                SearchEnabled = true;
            }
        }

        /// <summary>
        /// Turns ShowDocumentationCommandEnabled off, hides the keyboard and opens the
        /// documentation page with the selected item. Both the callback passed along and the final
        /// assignment set the flag back to true.
        /// </summary>
        private async void ShowDocumentation(FaultCodeViewModel selectedFaultCode)
        {
           
            ShowDocumentationCommandEnabled = false;
            if (selectedFaultCode is not null)
            {
                var navigationParameters = new NavigationParameters()
                {
                    { NavParamName.FaultCodeData, selectedFaultCode},
                    {NavParamName.Callback, () => { ShowDocumentationCommandEnabled = true; } },
                };
                _keyboardHelper.HideKeyboard();
                await _navigationService.NavigateAsync(ApplicationNavigation.DocumentationPage, navigationParameters);
            }
            ShowDocumentationCommandEnabled = true;
        }

        private void ItemSelected(FaultCodeViewModel item)
        {
            SelectedFaultCode = item;
        }

        #endregion

    }
}
