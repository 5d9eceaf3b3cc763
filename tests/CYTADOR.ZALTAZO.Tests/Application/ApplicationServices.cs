/*
 * Builds a Prism container over DryIoc for tests. It registers the marked types of the application
 * assembly, then adds logging, a memory cache, an in-memory local storage and a named HTTP client.
 * The caller may add more registrations before the service provider is built and handed to the
 * container.
 */
using CYTADOR.ZALTAZO.Mobile.LocalStorage;
using Microsoft.Extensions.DependencyInjection;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Ioc.Extensions;

namespace CYTADOR.ZALTAZO.Tests.Application;

/// <summary>The application services registered the program's way on the container stand-in.</summary>
static class ApplicationServices
{
    public static IContainerProvider Create(Action<IServiceCollection>? configure = null)
    {
        var services = new ServiceCollection();
        var container = new DryIocContainerExtension(services);
        // Registration writes into the same service collection the container wraps, so it has to
        // happen before the provider is built at the end.
        container.LoadSolutionAssemblies("CYTADOR.ZALTAZO.Mobile.Application").RegisterZALTAZODependencyObjects();
        services.AddLogging().AddMemoryCache();
        services.AddSingleton<IApplicationLocalStorage, MemoryStorage>();
        services.AddHttpClient("IApiClient", c => c.BaseAddress = new Uri("http://127.0.0.1:9/"));
        // The caller's hook runs after the defaults, so its registrations come later in the
        // collection than those above.
        configure?.Invoke(services);
        container.SetServiceProvider(services.BuildServiceProvider());
        return container;
    }

    class MemoryStorage : IApplicationLocalStorage
    {
        readonly Dictionary<(string, string), object?> _values = new();
        public bool HasValue(string domain, string key) => _values.ContainsKey((domain, key));
        /// <summary>
        /// A missing key gives default(T); a stored value of another type throws on the cast.
        /// </summary>
        public T GetValue<T>(string domain, string key) => _values.TryGetValue((domain, key), out var v) ? (T)v! : default!;
        /// <summary>
        /// The assignment expression yields the stored value, which is cast back and returned.
        /// </summary>
        public T SetValue<T>(string domain, string key, T value) => (T)(_values[(domain, key)] = value)!;
    }
}
