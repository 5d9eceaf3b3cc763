using Prism.Container.DryIoc;
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.DependencyInjection.Prism.Ioc;
using DryIoc;
using Prism.Container.Extensions;
using AutoMapper;
using CYTADOR.ZALTAZO.Common;
using CYTADOR.ZALTAZO.Mobile.Features.Aircrafts.Adapters;
using CYTADOR.ZALTAZO.Mobile.Features.Shared.Contracts;
using CYTADOR.ZALTAZO.Mobile.Features.Shared.Settings;
using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Services;
using CYTADOR.ZALTAZO.Mobile.Features.Shared.Adapters;
using CYTADOR.ZALTAZO.Mobile.Features.Shared.Services;
using CYTADOR.ZALTAZO.Mobile.Infrastructure;
using CYTADOR.ZALTAZO.Mobile.Managers;
using CYTADOR.ZALTAZO.Mobile.UI.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Utils;
using CYTADOR.ZALTAZO.Mobile.Validators;
using ZXing;
using IContainer = Prism.Container.IContainer;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using CYTADOR.ZALTAZO.Mobile.Services.AdminActions;
using CYTADOR.ZALTAZO.Mobile.Services.ADSB;
using CYTADOR.ZALTAZO.Mobile.Services.Saat;
using CYTADOR.ZALTAZO.Mobile.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Views;

namespace CYTADOR.ZALTAZO.Mobile.DependencyInjection;

public class PrismIocContainerRegistry : IPrismIocRegistry<IPrismContainerRegistry>
{
    public IPrismContainerRegistry Register(IPrismContainerRegistry registry)
    {
        //Shared
        registry.Register<JsonUtility>((container) =>
        {
            return new JsonUtility(
                container.Resolve<ILogger>()
            );
        });
        registry.Register<ValidationService>((container) =>
        {
            return new ValidationService(
                container.Resolve<ILogger>()
                );
        });
        registry.Register<AuthenticationService>((container) =>
        {
            return new AuthenticationService(
                container.Resolve<IRestClientWrapper>(),
                container.Resolve<ILogger>(),
                container.Resolve<IUserSettings>(),
                container.Resolve<ConcurrentManager>(),
                container.Resolve<ApplicationInsights>()
            );
        });
        // Each resolve produces a new handler. The ADSB and admin registrations below build their
        // own handlers instead of resolving this one.
        registry.Register<HttpClientDelegateHandler>((container) =>
        {
            var logger = container.Resolve<ILogger>();
            return new HttpClientDelegateHandler(container.Resolve<IUserSettings>(), logger, container.Resolve<AuthenticationService>());
        });
        // There is one navigation service for the app's lifetime. The Prism navigation service and
        // loading manager it wraps are resolved once, when it is first created.
        registry.RegisterSingleton<INavigationService, NavigationService>((container) =>
        {
            var prismNavService = container.Resolve<IPrismNavigationService>();
            var logger = container.Resolve<ILogger>();
            var loadingManager = container.Resolve<ILoadingManager>();
            return new NavigationService(prismNavService, logger, loadingManager);
        });
        registry.RegisterSingleton<IConflictResolver, DefaultConflictResolverService>();
        // The route guard is resolved from the container rather than created here. The guard's own
        // registration has no reuse, so each PermissionProviderService gets a fresh guard.
        registry.Register<PermissionProviderService>((container) =>
        {
            var logger = container.Resolve<ILogger>();
            var settings = container.Resolve<IUserSettings>();
            var guard = container.Resolve<PrismRouteGuard>();
            var apiDataProvider = container.Resolve<ApiDataProviderService>();
            var deviceStorage = container.Resolve<DeviceStorageAdapter>();
            return new PermissionProviderService(logger, settings, apiDataProvider, deviceStorage, guard);
        });
        registry.Register<PrismRouteGuard>((container) =>
        {
            var logger = container.Resolve<ILogger>();
            var settings = container.Resolve<IUserSettings>();
            return new PrismRouteGuard(logger, settings);
        });
        // IconsProviderService is resolved through the underlying DryIoc container rather than the
        // Prism registry. It is registered further down, which works because the factory runs only
        // when the service is first resolved, not at registration time.
        registry.Register<IVariantsLocalizationService>((container) => new VariantsLocalizationService(
            container.Resolve<ILogger>(),
            container.Resolve<IUserSettings>(),
            container.Resolve<IDeviceStorageAdapter>(),
            container.Resolve<ApiDataProviderService>(),
            container.GetContainer().Resolve<IconsProviderService>()
            ), reuse: new ContainerSingletonReuse());
        // ContainerSingletonReuse keeps one instance per container. VariantsLocalizationService
        // and every other consumer share the same icons provider.
        registry.Register<IconsProviderService>((container) =>
        {
            return new IconsProviderService(
                container.Resolve<ILogger>(),
                container.Resolve<IUserSettings>(),
                container.Resolve<IDeviceStorageAdapter>(),
                container.Resolve<ApiDataProviderService>()
                );
        }, reuse: new ContainerSingletonReuse());
        registry.Register<IUnitConversionService>((container) =>
        {
            var unitSettings = container.Resolve<IUnitSettingsService>();
            var logger = container.Resolve<ILogger>();
            return new UnitConversionService(unitSettings, logger);
        });
        // This is a single shared instance. PermissionProviderService, the localization and icon
        // services, and the ADSB and admin services all see the same provider state.
        registry.Register<ApiDataProviderService>((container) =>
        {
            return new ApiDataProviderService(container.Resolve<ILogger>(), container.Resolve<IUserSettings>(), container.Resolve<DeviceStorageAdapter>());
        }, reuse: new ContainerSingletonReuse());
        // Both the concrete type and the interface are registered, so either can be injected.
        registry.RegisterSingleton<UserClaimSyncService>();
        registry.RegisterSingleton<IUserClaimSyncService, UserClaimSyncService>();
        //Shared Adapters
        registry.Register<ISecureStorageAdapter>((container) => new SecureStorageAdapter(container.Resolve<ILogger>()));
        registry.Register<SecureStorageAdapter>();
        registry.Register<DeviceStorageAdapter>((container) =>
        {
            var logger = container.Resolve<ILogger>();
            var mapper = container.Resolve<IMapper>();
            var jsonUtility = container.Resolve<JsonUtility>();
            return new DeviceStorageAdapter(logger, mapper, jsonUtility);
        });
        // LoadingService needs IUserDialogs and IApplicationInsightsService, which are not
        // registered in this method, so they must be registered before the first resolve.
        registry.Register<ILoadingService>((container) => new LoadingService(container.Resolve<ILogger>(),
            container.Resolve<IUserDialogs>(),
            container.Resolve<IApplicationInsightsService>()));
        registry.Register<NetworkValidatorAdapter>((container) => new NetworkValidatorAdapter(container.Resolve<ILogger>()));
        registry.Register<MobileDevicePermissionAdapter>((container) => new MobileDevicePermissionAdapter(container.Resolve<ILogger>()));
        //Managers
        registry.Register<ConcurrentManager>((container) => new ConcurrentManager(container.Resolve<ILogger>()));
        // Registered as an instance, so ModelValidationService always receives this same
        // BaseValidator.
        registry.RegisterInstance<BaseValidator>(new BaseValidator()); //Register as Instance, therefor only one Validator
        registry.Register<IModelValidationService>((container) => new ModelValidationService(container.Resolve<BaseValidator>()));
        //features => different from Shared
        //Aircrafts
        registry.Register<IAircraftDetailRestService>((container) => new AircraftDetailRestService(container.Resolve<IRestClientWrapper>(), container.Resolve<ILogger>()));
        registry.Register<IAclNotificationService>((container) => new ACLNotificationService(container.Resolve<ILogger>(), container.Resolve<IRestClientWrapper>()));
        // The concrete hub service and its INotificationHubService<NotificationViewModel>
        // interface are both registered, so consumers can ask for either.
        registry.RegisterSingleton<AircraftNotificationHubService>();
        registry.RegisterSingleton<INotificationHubService<NotificationViewModel>, AircraftNotificationHubService>();
        registry.Register<NotificationViewModelToMessagesViewModelObservableCollectionAdapter>();
        
        // ADSB
        registry.Register<IAdsbService>((container) =>
        {
            var userSettings = container.Resolve<IUserSettings>();
            var apiDataProvider = container.Resolve<ApiDataProviderService>();
            var restClient = container.Resolve<IRestClientWrapper>();
            // The delegate handler is built here rather than resolved from the container. Each
            // resolved AdsbService owns its own handler and HttpClient pipeline.
            var httpClientHandler = new HttpClientDelegateHandler(userSettings, container.Resolve<ILogger>(), container.Resolve<AuthenticationService>());
            var httpClient = new HttpClient(httpClientHandler);
            // ADSB calls use the proxy host, while admin actions use the upload base URL. Changing
            // either constant moves only that service.
            string baseUrl = AppConstants.ProxyHost;
            var logger = container.Resolve<ILogger>();
            return new AdsbService(httpClient, baseUrl, userSettings, apiDataProvider, logger, restClient);
        });

        // SAAT
        registry.Register<ISaatService>((container) =>
        {
            var logger = container.Resolve<ILogger>();
            return new SaatService(logger);
        });

        // ADMIN ACTIONS
        registry.Register<IAdminActionsService>((container) =>
        {
            var userSettings = container.Resolve<IUserSettings>();
            var apiDataProvider = container.Resolve<ApiDataProviderService>();
            // LoggedInUser is read when the service is resolved, and the registration has no
            // reuse. Each resolve captures whatever user is logged in at that moment, and an
            // instance keeps that value afterwards.
            var loggedInUser = userSettings.LoggedInUser;
            var restClient = container.Resolve<IRestClientWrapper>();
            // This mirrors the ADSB registration: a dedicated handler and HttpClient are created
            // for each resolved AdminActionsService.
            var httpClientHandler = new HttpClientDelegateHandler(userSettings, container.Resolve<ILogger>(), container.Resolve<AuthenticationService>());
            var httpClient = new HttpClient(httpClientHandler);
            string baseUrl = AppConstants.UploadBaseUrl;
            var logger = container.Resolve<ILogger>();

            return new AdminActionsService(loggedInUser, httpClient, baseUrl, apiDataProvider, userSettings,logger, restClient);
        });

        return registry;
    }

    //FEATURE VIEWMODEL
    public IPrismContainerRegistry RegisterViewModels(IPrismContainerRegistry registry)
    {
        // Each page is mapped to its view model for Prism navigation. A page missing from this
        // list cannot be navigated to by name.
        registry.RegisterForNavigation<LogInPage, LogInPageViewModel>();
        registry.RegisterForNavigation<CustomLogInPage, CustomLogInPageViewModel>();
        registry.RegisterForNavigation<SettingsPage, SettingsPageViewModel>();
        registry.RegisterForNavigation<ProfilePage, ProfilePageViewModel>();
        registry.RegisterForNavigation<MainPage, MainPageViewModel>();
        registry.RegisterForNavigation<AircraftsOverview, AircraftsOverviewViewModel>();
        registry.RegisterForNavigation<CustomizedLaunchPage, CustomizedLaunchPageViewModel>();
        registry.RegisterForNavigation<SearchPage, SearchPageViewModel>();
        registry.RegisterForNavigation<NotificationsOverview, NotificationsOverviewViewModel>();
        registry.RegisterForNavigation<AclNotificationsPage, AclNotificationsPageViewModel>();
        registry.RegisterForNavigation<OnBoardingPage, OnBoardingPageViewModel>();
        registry.RegisterForNavigation<FullscreenImagePage, FullscreenImagePageViewModel>();
        registry.RegisterForNavigation<AvatarUploadPage, AvatarUploadPageViewModel>();
        registry.RegisterForNavigation<CameraPage, CameraPageViewModel>();
        // Most unit-conversion pages share one view model type. Because that type is registered
        // without reuse, each page gets its own instance when it is navigated to.
        registry.RegisterForNavigation<TrueAirspeedPage, UnitCalculationOverviewViewModel>();
        registry.RegisterForNavigation<SpeedPage, UnitCalculationOverviewViewModel>();
        registry.RegisterForNavigation<AglPage, UnitCalculationOverviewViewModel>();
        registry.RegisterForNavigation<GroundSpeedCaPage, UnitCalculationOverviewViewModel>();
        registry.RegisterForNavigation<BaroPressureHeightPage, UnitCalculationOverviewViewModel>();
        registry.RegisterForNavigation<BaroHeightPage, UnitCalculationOverviewViewModel>();
        registry.RegisterForNavigation<RadarAltitudePage, UnitCalculationOverviewViewModel>();
        registry.RegisterForNavigation<FlightLevelPage, UnitCalculationOverviewViewModel>();
        // True air temperature has its own view model type. Its explicit factory below takes the
        // same dependencies as UnitCalculationOverviewViewModel.
        registry.RegisterForNavigation<TrueAirTemperaturePage, TrueAirTemperaturePageViewModel>();
        registry.RegisterForNavigation<StaticAirTemperaturePage, UnitCalculationOverviewViewModel>();
        registry.RegisterForNavigation<IndicatedAirspeedPage, UnitCalculationOverviewViewModel>();
        registry.RegisterForNavigation<GroundSpeedMdhPage, UnitCalculationOverviewViewModel>();
        // The ADSB scan and ping pages take the view models whose factories are defined in
        // RegisterViewModelService.
        registry.RegisterForNavigation<ADSBScanPage, ADSBScanPageViewModel>();
        registry.RegisterForNavigation<ADSBPingPage, ADSBPingPageViewModel>();
        registry.RegisterForNavigation<LogBooksPage, LogBooksPageViewModel>();
        return registry;
    }


    public IContainer RegisterViewModelServices(IContainer container)
    {
        // Only assemblies that depend on "CYTADOR.ZALTAZO.Mobile" are scanned. A view model in an
        // assembly that does not reference it is never registered here.
        var viewModelsAssemblies = AssemblyUtil.GetDependingDomainAssemblies("CYTADOR.ZALTAZO.Mobile");
        container.RegisterServices(RegisterViewModelService, viewModelsAssemblies);
        return container;
    }

    /// <summary>
    /// Called once for each type found by the assembly scan. The switch matches the simple type
    /// name as a string, so renaming one of these view models sends it silently to the default
    /// branch. The default lets the container pick a constructor instead of using the explicit
    /// factory.
    /// </summary>
    void RegisterViewModelService(IContainerRegistry registry, Type serviceType, Type t2)
    {
        // Only Type.Name is compared, not the namespace. Two scanned types with the same simple
        // name would both take the same explicit factory.
        switch (serviceType.Name)
        {
            case "CameraPageViewModel":
            {
                // An explicit factory is used so the BarcodeReaderView is resolved and injected
                // along with the other services. The same applies to the ping and main page view
                // models.
                registry.Register(serviceType,
                    (container) => new CameraPageViewModel(
                        container.Resolve<INavigationService>(),
                        container.Resolve<IDeviceStorageAdapter>(),
                        container.Resolve<ILogger>(),
                        container.Resolve<AuthenticationService>(),
                        container.Resolve<IUserSettings>(),
                        container.Resolve<IUnitConversionService>(),
                        container.Resolve<ConcurrentManager>(),
                        container.Resolve<PrismRouteGuard>(),
                        container.Resolve<BarcodeReaderView>()
                    ));
                break;
            }
            case "ADSBPingPageViewModel":
            {
                registry.Register(serviceType,
                    (container) =>
                    {
                        return new ADSBPingPageViewModel(
                            container.Resolve<INavigationService>(),
                            container.Resolve<IDeviceStorageAdapter>(),
                            container.Resolve<ILogger>(),
                            container.Resolve<AuthenticationService>(),
                            container.Resolve<IUserSettings>(),
                            container.Resolve<ConcurrentManager>(),
                            container.Resolve<PrismRouteGuard>(),
                            container.Resolve<ApiDataProviderService>(),
                            container.Resolve<IModelValidationService>(),
                            container.Resolve<IConflictResolver>(),
                            container.Resolve<BarcodeReaderView>()
                        );
                    });
                break;
            }
            case "MainPageViewModel":
            {
                registry.Register(serviceType,
                    (container) => new MainPageViewModel(container.Resolve<INavigationService>(),
                        container.Resolve<IDeviceStorageAdapter>(),
                        container.Resolve<ILogger>(),
                        container.Resolve<MobileDevicePermissionAdapter>(),
                        container.Resolve<AuthenticationService>(),
                        container.Resolve<IUserSettings>(),
                        container.Resolve<ILoadingManager>(),
                        container.Resolve<AircraftApiService>(),
                        container.Resolve<IPageDialogService>(),
                        container.Resolve<ConcurrentManager>(),
                        container.Resolve<IAircraftDetailRestService>(),
                        container.Resolve<IAircraftDetailSharedDataStorageService>(),
                        container.Resolve<PrismRouteGuard>(),
                        container.Resolve<ILoadingService>(),
                        container.Resolve<IconsProviderService>(),
                        container.Resolve<BarcodeReaderView>()
                   ));
                break;
            }
            case "ProfilePageViewModel":
            {
                registry.Register(serviceType,
                    (container) => new ProfilePageViewModel(container.Resolve<INavigationService>(),
                        container.Resolve<ILogger>(),
                        container.Resolve<AuthenticationService>(),
                        container.Resolve<IUserSettings>(),
                        container.Resolve<IDeviceStorageAdapter>(),
                        container.Resolve<ConcurrentManager>()
                    ));
                break;
            }
            case "ADSBScanPageViewModel":
            {
                // Unlike the ping page, the scan page view model gets no AuthenticationService and
                // no BarcodeReaderView.
                registry.Register(serviceType,
                    (container) => new ADSBScanPageViewModel(container.Resolve<INavigationService>(),
                        container.Resolve<IDeviceStorageAdapter>(),
                        container.Resolve<ILogger>(),
                        container.Resolve<IUserSettings>(),
                        container.Resolve<ConcurrentManager>(),
                        container.Resolve<PrismRouteGuard>(),
                        container.Resolve<ApiDataProviderService>(),
                        container.Resolve<IModelValidationService>(),
                        container.Resolve<IConflictResolver>()
                    ));
                break;
            }
            case "UnitCalculationOverviewViewModel":
            {
                // Each page mapped to this view model resolves through this factory, including
                // UnitConversionFactory.
                registry.Register(serviceType,
                    (container) => new UnitCalculationOverviewViewModel(container.Resolve<INavigationService>(),
                        container.Resolve<ILogger>(),
                        container.Resolve<IUserSettings>(),
                        container.Resolve<IDeviceStorageAdapter>(),
                        container.Resolve<AuthenticationService>(),
                        container.Resolve<IUnitConversionService>(),
                        container.Resolve<ConcurrentManager>(),
                        container.Resolve<IModelValidationService>(),
                        container.Resolve<UnitConversionFactory>()
                    ));
                break;
            }
            case "TrueAirTemperaturePageViewModel":
            {
                registry.Register(serviceType,
                    container => new TrueAirTemperaturePageViewModel(container.Resolve<INavigationService>(),
                    container.Resolve<ILogger>(),
                    container.Resolve<IUserSettings>(),
                    container.Resolve<IDeviceStorageAdapter>(),
                    container.Resolve<AuthenticationService>(),
                    container.Resolve<IUnitConversionService>(),
                    container.Resolve<ConcurrentManager>(),
                    container.Resolve<IModelValidationService>(),
                    container.Resolve<UnitConversionFactory>()
                ));
                break;
            }
            case "LogBooksPageViewModel":
            {
                // This view model takes only navigation, telemetry, logging and authentication,
                // with no settings or storage.
                registry.Register(serviceType,
                container => new LogBooksPageViewModel(container.Resolve<INavigationService>(),
                container.Resolve<IApplicationInsightsService>(),
                container.Resolve<ILogger>(),
                container.Resolve<AuthenticationService>()
                ));
                break;
            }
            default:
            {
                // Types without an explicit case are registered without a factory, so the
                // container resolves their constructor parameters itself. Every parameter type
                // must therefore be registered.
                registry.Register(serviceType);
                break;
            }
        }
    }
}
