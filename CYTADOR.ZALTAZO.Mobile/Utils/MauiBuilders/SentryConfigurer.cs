/*
 * Turns on Sentry error reporting with release, session and screenshot settings, and adds the
 * app's platform as a tag on each event through a before-send hook.
 */
using CYTADOR.ZALTAZO.Mobile.Helpers;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Hosting;
using Sentry.Extensions.Logging;
using Sentry.Maui;

namespace CYTADOR.ZALTAZO.Mobile.Utils.MauiBuilders;

public static class SentryConfigurer
{
    public static MauiAppBuilder ConfigureSentry(this MauiAppBuilder appBuilder)
    {

        return appBuilder.UseSentry(options =>
        {
            options.Environment = "Production";
            options.AutoSessionTracking = true;
            options.IsGlobalModeEnabled = true;
            options.AttachScreenshot = true;
            // The release string has the form version(build_date), with the date written in the
            // yyyyMMddHHss pattern.
            options.Release = $"{AppVersionHelper.AppVersion}({AppVersionHelper.AppBuild}_{AppVersionHelper.ReleaseDate:yyyyMMddHHss})";
            options.Dsn = "<SENTRY_DSN>";
            options.CaptureFailedRequests = false;
            options.SetBeforeSend(ModifyEventHandler);

            options.TracesSampleRate = 0.5;

            options.Debug = false;
            
            options.DisableSystemDiagnosticsMetricsIntegration();            
            // Only Critical log entries become Sentry events, and the SDK's own diagnostics are
            // limited to Fatal.
            options.MinimumEventLevel = LogLevel.Critical;
            options.DiagnosticLevel = Sentry.SentryLevel.Fatal;            
        });
    }

    private static Sentry.SentryEvent ModifyEventHandler(Sentry.SentryEvent sentryEvent, Sentry.SentryHint hint)
    {
        // The event is returned with only the tag added, so it is still sent.
        sentryEvent.SetTag("platform", $"{AppVersionHelper.Platform}");

        return sentryEvent;

    }
}
