// Stand-in for Prism's container API (Prism.Ioc) and the DryIoc container behind it, which no
// registry here serves: a container over Microsoft.Extensions.DependencyInjection.
using Microsoft.Extensions.DependencyInjection;
using Prism.Ioc;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry Register(Type type);
        IContainerRegistry Register(Type type, Func<IContainerProvider, object> factory);
        IContainerRegistry Register(Type from, Type to);
        IContainerRegistry RegisterSingleton(Type type);
        IContainerRegistry RegisterSingleton(Type type, Func<IContainerProvider, object> factory);
        IContainerRegistry RegisterSingleton(Type from, Type to);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider containerProvider) => (T)containerProvider.Resolve(typeof(T));
    }
}

namespace DryIoc
{
    /// <summary>The container itself, as a service provider.</summary>
    public interface IContainer : IServiceProvider
    {
    }
}

namespace Prism.Container.DryIoc
{
    public static class ContainerProviderExtensions
    {
        public static global::DryIoc.IContainer GetContainer(this IContainerProvider containerProvider) => (global::DryIoc.IContainer)containerProvider;
    }
}

namespace Prism.DryIoc
{
    /// <summary>
    /// Registers into a service collection; resolves from the provider built from it. Like DryIoc,
    /// it builds a concrete class that was never registered from its largest constructor.
    /// </summary>
    public class DryIocContainerExtension : IContainerRegistry, IContainerProvider, global::DryIoc.IContainer
    {
        readonly IServiceCollection _services;
        IServiceProvider? _serviceProvider;

        public DryIocContainerExtension(IServiceCollection services)
        {
            _services = services;
            services.AddSingleton<IContainerRegistry>(this);
            services.AddSingleton<IContainerProvider>(this);
        }

        /// <summary>Called once the service collection is built.</summary>
        public void SetServiceProvider(IServiceProvider serviceProvider) => _serviceProvider = serviceProvider;

        /// <summary>
        /// Unlike DryIoc, which resolves as soon as types are registered, this stub resolves
        /// nothing until SetServiceProvider has been called.
        /// </summary>
        IServiceProvider ServiceProvider => _serviceProvider ?? throw new InvalidOperationException("The container is not built yet");

        public IContainerRegistry Register(Type type) => Add(type, type, ServiceLifetime.Transient);
        public IContainerRegistry Register(Type from, Type to) => Add(from, to, ServiceLifetime.Transient);
        public IContainerRegistry RegisterSingleton(Type type) => Add(type, type, ServiceLifetime.Singleton);
        public IContainerRegistry RegisterSingleton(Type from, Type to) => Add(from, to, ServiceLifetime.Singleton);

        public IContainerRegistry Register(Type type, Func<IContainerProvider, object> factory)
        {
            _services.Add(new ServiceDescriptor(type, _ => factory(this), ServiceLifetime.Transient));
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type type, Func<IContainerProvider, object> factory)
        {
            _services.Add(new ServiceDescriptor(type, _ => factory(this), ServiceLifetime.Singleton));
            return this;
        }

        IContainerRegistry Add(Type from, Type to, ServiceLifetime lifetime)
        {
            _services.Add(new ServiceDescriptor(from, to, lifetime));
            return this;
        }

        public object Resolve(Type type) => ServiceProvider.GetService(type) ?? Construct(type);

        public object? GetService(Type serviceType) => ServiceProvider.GetService(serviceType);

        object Construct(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                // This stub throws InvalidOperationException here; Prism wraps resolution failures
                // in ContainerResolutionException.
                throw new InvalidOperationException($"Nothing is registered for {type.FullName}");
            }
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
    }
}
