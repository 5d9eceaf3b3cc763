/*
 * Sets up Prism on DryIoc. It registers types from the application assemblies, a config reader and
 * the navigable pages with their view models. At startup it passes the container to the caller's
 * callback and then navigates to the start page.
 */
using CYTADOR.ZALTAZO.Mobile.MDM;
using CYTADOR.ZALTAZO.Mobile.Models.Prism;
using CYTADOR.ZALTAZO.Mobile.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Views;
using DryIoc;
using Prism.Container.DryIoc;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Ioc.Extensions;

namespace CYTADOR.ZALTAZO.Mobile.Utils.MauiBuilders;

public static class PrismConfigurer
{
    public static MauiAppBuilder ConfigurePrism(this MauiAppBuilder builder, Action<IContainer> onInitialized)
    {
        builder.UsePrism(prism =>
        {
            prism
                .RegisterTypes(containerRegistry =>
                {
                    containerRegistry
                        .LoadSolutionAssemblies(AppNamespaceResolver.RootNamespace + ".Application")
                        .RegisterZALTAZODependencyObjects();

                    // Registered as a singleton, so every request for IMobileConfigReader gets the
                    // same shared instance.
                    containerRegistry.RegisterSingleton(typeof(IMobileConfigReader), typeof(NullMobileConfigReader));
                    containerRegistry.RegisterForNavigation<NavigationPage>();
                    containerRegistry.RegisterForNavigation<StartPage, StartPageViewModel>();
                    containerRegistry.RegisterForNavigation<AuthPage, AuthPageViewModel>();
                    containerRegistry.RegisterForNavigation<SearchPage, SearchPageViewModel>();
                    containerRegistry.RegisterForNavigation<SyncPage, SyncPageViewModel>();
                    containerRegistry.RegisterForNavigation<DocumentationPage, DocumentationPageViewModel>();
                })
                .OnInitialized(async containerProvider =>
                {
                    // The callback runs before the first navigation, so anything it writes is in
                    // place when the start page loads; a null callback is skipped.
                    onInitialized?.Invoke(containerProvider.GetContainer());

                    await containerProvider.Resolve<Prism.Navigation.INavigationService>().NavigateAsync(ApplicationNavigation.StartPage);
                   
                });
        });

        return builder;
    }
}
