// Stand-in for Prism.Maui's page navigation and its MauiAppBuilder hook (Prism.Maui is not served).
using System.Collections;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Hosting;
using Prism.AppModel;
using Prism.DryIoc;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        /// <summary>The value of key, or default(T) when key is not there.</summary>
        T GetValue<T>(string key);
    }

    public class NavigationParameters : INavigationParameters
    {
        readonly Dictionary<string, object> _values = new();

        /// <summary>
        /// A repeated key throws here because the values sit in a dictionary; Prism's parameters
        /// keep a list of entries.
        /// </summary>
        public void Add(string key, object value) => _values.Add(key, value);

        /// <summary>
        /// This stub only casts the stored value; Prism also tries to convert it to T.
        /// </summary>
        public T GetValue<T>(string key) => _values.TryGetValue(key, out var value) ? (T)value : default!;

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationService
    {
        Task NavigateAsync(string name);
        Task NavigateAsync(string name, INavigationParameters parameters);
        Task GoBackAsync();
    }

    /// <summary>A page registered for navigation under its type's name.</summary>
    public record ViewRegistration(string Name, Type View, Type? ViewModel);

    /// <summary>
    /// The first navigation makes the page the application's root page; later ones push it modally
    /// on the current page. A failed navigation is logged and does not throw.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        readonly IContainerProvider _container;
        readonly IEnumerable<ViewRegistration> _registrations;
        readonly ILogger _logger;

        public PageNavigationService(IContainerProvider container, IEnumerable<ViewRegistration> registrations, ILogger<PageNavigationService> logger)
        {
            _container = container;
            _registrations = registrations;
            _logger = logger;
        }

        public Task NavigateAsync(string name) => NavigateAsync(name, new NavigationParameters());

        public async Task NavigateAsync(string name, INavigationParameters parameters)
        {
            try
            {
                var registration = _registrations.Last(r => r.Name == name);
                // Pages look up the application's resources, so the application exists first.
                var current = CurrentPage();
                var page = (Page)_container.Resolve(registration.View);
                if (page.BindingContext == null && registration.ViewModel != null)
                {
                    page.BindingContext = _container.Resolve(registration.ViewModel);
                }
                (page.BindingContext as IInitialize)?.Initialize(parameters);
                page.Appearing += (_, _) => (page.BindingContext as IPageLifecycleAware)?.OnAppearing();
                page.Disappearing += (_, _) => (page.BindingContext as IPageLifecycleAware)?.OnDisappearing();

                if (current == null)
                {
                    SetRootPage(page);
                }
                else
                {
                    await current.Navigation.PushModalAsync(page);
                }
                (current?.BindingContext as INavigatedAware)?.OnNavigatedFrom(parameters);
                (page.BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Navigation to {Name} failed", name);
            }
        }

        public async Task GoBackAsync()
        {
            try
            {
                var current = CurrentPage();
                var parameters = new NavigationParameters();
                // This stub pops only the modal stack, so going back from the root page fails and
                // is logged rather than thrown.
                await current!.Navigation.PopModalAsync();
                (current.BindingContext as INavigatedAware)?.OnNavigatedFrom(parameters);
                (CurrentPage()?.BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Navigation back failed");
            }
        }

        Application Application => (Application)_container.Resolve<IApplication>();

        Page? RootPage => Application.Windows.FirstOrDefault()?.Page ?? Application.MainPage;

        Page? CurrentPage() => RootPage?.Navigation.ModalStack.LastOrDefault() ?? RootPage;

        void SetRootPage(Page page)
        {
            if (Application.Windows.FirstOrDefault() is { } window)
            {
                window.Page = page;
            }
            else
            {
                Application.MainPage = page;
            }
        }
    }
}

namespace Prism.Ioc
{
    public static class NavigationRegistrationExtensions
    {
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry containerRegistry) where TView : Page =>
            containerRegistry.Register(typeof(ViewRegistration), _ => new ViewRegistration(typeof(TView).Name, typeof(TView), null));

        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry) where TView : Page =>
            containerRegistry.Register(typeof(ViewRegistration), _ => new ViewRegistration(typeof(TView).Name, typeof(TView), typeof(TViewModel)));
    }
}

namespace Prism.DryIoc
{
    public static class PrismAppBuilderExtensions
    {
        public static MauiAppBuilder UsePrism(this MauiAppBuilder builder, Action<PrismAppBuilder> configure)
        {
            var prism = new PrismAppBuilder(builder.Services);
            configure(prism);
            builder.Services.AddSingleton<IMauiInitializeService>(prism);
            return builder;
        }
    }

}

namespace Prism
{
    /// <summary>
    /// RegisterTypes registers into the MAUI builder's services; OnInitialized runs once MAUI has
    /// built them, before the first window is shown.
    /// </summary>
    public class PrismAppBuilder : IMauiInitializeService
    {
        readonly DryIocContainerExtension _container;
        Action<IContainerProvider>? _onInitialized;

        public PrismAppBuilder(IServiceCollection services)
        {
            _container = new DryIocContainerExtension(services);
            services.AddSingleton<IEventAggregator, EventAggregator>();
            services.AddSingleton<INavigationService, PageNavigationService>();
        }

        public PrismAppBuilder RegisterTypes(Action<IContainerRegistry> registerTypes)
        {
            registerTypes(_container);
            return this;
        }

        public PrismAppBuilder OnInitialized(Action<IContainerProvider> onInitialized)
        {
            _onInitialized = onInitialized;
            return this;
        }

        void IMauiInitializeService.Initialize(IServiceProvider services)
        {
            _container.SetServiceProvider(services);
            _onInitialized?.Invoke(_container);
        }
    }
}
