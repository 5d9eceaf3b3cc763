/*
 * Registers HybridWebViewHandler as the native handler for the HybridWebView control and returns
 * the builder so more setup calls can be chained.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Controls;
using Microsoft.Maui.Hosting;
using S1000DIETP.Platforms.Android.Handlers.WebView;

namespace CYTADOR.ZALTAZO.Mobile.Utils.MauiBuilders;

public static class HandlersConfigurer
{
    public static MauiAppBuilder ConfigureHandlers(this MauiAppBuilder builder)
    {
        builder.ConfigureMauiHandlers(handlers =>
        {
            handlers.AddHandler<HybridWebView, HybridWebViewHandler>();
        });

        return builder;

    }
}
