/*
 * Creates the MAUI app: it sets the app culture, runs the builder's extension chain including
 * Prism, adds the memory cache and the HTTP clients, and loads the environment variables just
 * before Build.
 */
using CYTADOR.ZALTAZO.Mobile.Services;
using CYTADOR.ZALTAZO.Mobile.Utils;
using CYTADOR.ZALTAZO.Mobile.Utils.Logging;
using CYTADOR.ZALTAZO.Mobile.Utils.MauiBuilders;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Mopups.Hosting;
using NLog.Extensions.Logging;
using ZXing.Net.Maui;

namespace CYTADOR.ZALTAZO.Mobile;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        LocalizationManager.SetAppCulture();

        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .ConfigureMopups()
            .UseBarcodeReader()
            .ConfigureLogging()
            .ConfigureSentry()
            .ConfigureHandlers()
            .InitializeInsrastructure()
            .ConfigurePrism(InsrastructureConfigurer.SetServiceVariables);

        // Added after the chain but before Build, because the service collection can't be changed
        // once Build has run.
        builder.Services.AddMemoryCache();
        builder.Services.ConfigureHttpClients();

        // Build() already starts Prism's first navigation, whose services create the HTTP clients.
        new EnvironmentLoaderService(new NLogLoggerFactory().CreateLogger<EnvironmentLoaderService>()).LoadEnvironmentVariables();
        return builder.Build();
    }
}
