/*
 * Bundles the navigation, event aggregation, UI messaging and orientation services into one
 * constructor argument, so view models deriving from ViewModelBase receive all four through a
 * single parameter. Each service is stored as given and exposed read-only, with no null checks.
 */
using CYTADOR.ZALTAZO.Mobile.Services.UiMessaging;
using Prism.Events;
using Prism.Navigation;
using CYTADOR.ZALTAZO.Mobile.Services;

namespace CYTADOR.ZALTAZO.Mobile.Models.Prism;

public class BaseServices
{
    public BaseServices(
        INavigationService navigationService,
        IEventAggregator eventAggregator,
        IUiMessagingService uiMessagingService,
        IDeviceOrientationService deviceOrientationService)
    {
        NavigationService = navigationService;
        EventAggregator = eventAggregator;
        UiMessagingService = uiMessagingService;
        DeviceOrientationService = deviceOrientationService;
    }

    public INavigationService NavigationService { get; }
    public IEventAggregator EventAggregator { get; }
    public IUiMessagingService UiMessagingService { get; }
    public IDeviceOrientationService DeviceOrientationService { get; }
}
