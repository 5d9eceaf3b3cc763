using CYTADOR.ZALTAZO.Mobile.Services;
using CYTADOR.ZALTAZO.Mobile.Utils;
using CYTADOR.ZALTAZO.Mobile.Utils.Logging;
using CYTADOR.ZALTAZO.Mobile.Utils.MauiBuilders;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Hosting;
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

        builder.Services.AddMemoryCache();
        builder.Services.ConfigureHttpClients();

        var app = builder.Build();
        ActivatorUtilities.CreateInstance<EnvironmentLoaderService>(app.Services).LoadEnvironmentVariables();
        return app;
    }
}
