/*
 * Scans the assemblies loaded in the current AppDomain for concrete classes implementing
 * ISingletonDependency or ITransientDependency, and registers each class and every interface it
 * implements with a Prism container registry. Types that also implement
 * IHasDependencyImplementationFactory are built by invoking their public static
 * GetDependencyObject with the container provider. Only assemblies already loaded are scanned, so
 * LoadSolutionAssemblies should run first for any that are not. Both methods return the registry
 * for chaining.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using System.Reflection;

namespace Prism.Ioc.Extensions
{



    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry RegisterZALTAZODependencyObjects(this IContainerRegistry containerRegistry)
        {
            var singletonDependency = typeof(ISingletonDependency);
            var transientDependency = typeof(ITransientDependency);
            // Both sequences are lazy iterators, so the scan runs when each foreach below
            // enumerates them.
            var allSingletonDependencyTypes = GetInterfaceImplementations(singletonDependency);
            var allTransientDependencyTypes = GetInterfaceImplementations(transientDependency);

            foreach (var type in allSingletonDependencyTypes)
            {
                var implementedInterfaces = type.GetInterfaces();
                if (implementedInterfaces.Any(e => e == typeof(IHasDependencyImplementationFactory)))
                {
                    // The factory calls GetDependencyObject on the concrete type by reflection,
                    // passing the container provider x; as a singleton, the object from the first
                    // call is reused.
                    containerRegistry.RegisterSingleton(type, x => { return type.InvokeMember("GetDependencyObject", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, null, new object[] { x }, null, null, null); });
                }
                else
                {
                    containerRegistry.RegisterSingleton(type);
                }

                // Every implemented interface, the marker interfaces included, maps to a resolve
                // of the concrete type, so all of them share the one singleton instance rather
                // than each getting its own.
                foreach (var interfaceType in implementedInterfaces)
                {
                    containerRegistry.RegisterSingleton(interfaceType, x => x.Resolve(type));
                }
            }

            //allTransientDependency
            foreach (var type in allTransientDependencyTypes)
            {
                var implementedInterfaces = type.GetInterfaces();

                var hasDependencyImplementationFactoryInterface = implementedInterfaces.Any(e => e == typeof(IHasDependencyImplementationFactory));
                if (hasDependencyImplementationFactoryInterface)
                {
                    containerRegistry.Register(type, x => { return type.InvokeMember("GetDependencyObject", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, null, new object[] { x }, null, null, null); });
                }
                else
                {
                    containerRegistry.Register(type);
                }

                foreach (var interfaceType in implementedInterfaces)
                {
                    // For factory types each interface gets its own factory call, so every
                    // resolve, through the class or any interface, gets a fresh object from
                    // GetDependencyObject.
                    if (hasDependencyImplementationFactoryInterface)
                    {
                        containerRegistry.Register(interfaceType, x => { return type.InvokeMember("GetDependencyObject", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, null, new object[] { x }, null, null, null); });
                    }
                    else
                    {
                        // Otherwise the container constructs the concrete type anew for each
                        // resolve of the interface.
                        containerRegistry.Register(interfaceType, type);
                    }
                }
            }

            return containerRegistry;
        }

        private static IEnumerable<Type> GetInterfaceImplementations(Type interfaceType)
        {
            var allAssemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var assembly in allAssemblies)
            {
                // Any failure from GetTypes other than a type load exception leaves this empty
                // sequence, so that assembly is skipped without notice.
                var types = Enumerable.Empty<Type>();
                try
                {
                    // If a type fails to load, the types that loaded are still registered.
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null)!;
                }
                catch { }

                foreach (var type in types)
                {
                    var implResult = false;
                    // An exception while testing a type only excludes that type.
                    try
                    {
                        // The marker interface itself, any derived interfaces and abstract
                        // classes are excluded, because they cannot be constructed.
                        implResult = interfaceType.IsAssignableFrom(type)
                            && type != interfaceType
                            && !type.IsInterface
                            && !type.IsAbstract;
                    }
                    catch { }
                    if (implResult)
                    {
                        yield return type;
                    }
                }
            }
        }

        /// <summary>
        /// Loads each named assembly into the AppDomain; on the first failure it writes the name to
        /// the console and rethrows, leaving earlier assemblies loaded and later ones not
        /// attempted.
        /// </summary>
        public static IContainerRegistry LoadSolutionAssemblies(this IContainerRegistry containerRegistry, params string[] assemblies)
        {
            foreach (var assembly in assemblies)
            {
                try
                {
                    Assembly.Load(assembly);
                }
                catch (Exception)
                {
                    Console.WriteLine("Load assembly error: {0}", assembly);
                    throw;
                }
            }
            return containerRegistry;
        }
    }
}
