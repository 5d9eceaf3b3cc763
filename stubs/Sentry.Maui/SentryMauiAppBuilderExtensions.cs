// Stand-in for Sentry.Maui (not served; an error-tracking service): UseSentry applies the options
// and starts nothing.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Sentry.Extensions.Logging;

namespace Sentry.Maui
{
    public class SentryMauiOptions : SentryLoggingOptions
    {
        public bool AttachScreenshot { get; set; }
    }

    public static class SentryMauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<SentryMauiOptions> configureOptions)
        {
            var options = new SentryMauiOptions();
            configureOptions(options);
            builder.Services.AddSingleton(options);
            return builder;
        }
    }
}
