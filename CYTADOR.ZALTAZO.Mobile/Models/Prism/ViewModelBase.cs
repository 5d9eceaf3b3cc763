/*
 * Base class for Prism view models. It copies the four services from BaseServices into protected
 * fields for subclasses. It also supplies empty virtual hooks for Prism's initialize, navigation
 * and page-lifecycle callbacks, which subclasses override as needed.
 */
using CYTADOR.ZALTAZO.Mobile.Services.UiMessaging;
using Prism.AppModel;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using CYTADOR.ZALTAZO.Mobile.Services;

namespace CYTADOR.ZALTAZO.Mobile.Models.Prism;

public abstract class ViewModelBase : BindableBase, IInitialize, INavigatedAware, IPageLifecycleAware
{
    protected INavigationService _navigationService;
    protected IEventAggregator _eventAggregator;
    protected IUiMessagingService _uiMessagingService;
    protected IDeviceOrientationService _deviceOrientationService;
    protected string _title;

    protected ViewModelBase(BaseServices baseServices)
    {
        _navigationService = baseServices.NavigationService;
        _eventAggregator = baseServices.EventAggregator;
        _uiMessagingService = baseServices.UiMessagingService;
        _deviceOrientationService = baseServices.DeviceOrientationService;
    }

    public string Title
    {
        get => _title;
        // SetProperty raises change notification only when the value differs, and only subclasses
        // may set the title.
        protected set => SetProperty(ref _title, value);
    }

    /// <summary>
    /// Every hook here is empty, so an override need not call the base.
    /// </summary>
    public virtual void Initialize(INavigationParameters parameters)
    {
    }

    public virtual void OnAppearing()
    {
    }

    public virtual void OnDisappearing()
    {
    }

    public virtual void OnNavigatedFrom(INavigationParameters parameters)
    {
    }

    public virtual void OnNavigatedTo(INavigationParameters parameters)
    {
    }
}
