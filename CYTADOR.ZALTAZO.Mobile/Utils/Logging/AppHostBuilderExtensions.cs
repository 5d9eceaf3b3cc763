/*
 * Replaces the app's logging providers with NLog. Info and above goes to the console and to a
 * per-session log file; Trace and above goes to a separate per-session trace file.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Hosting;
using NLog;
using NLog.Extensions.Logging;
using NLog.Config;
using NLog.Layouts;
using Microsoft.Maui.Storage;
using System.Text;

namespace CYTADOR.ZALTAZO.Mobile.Utils.Logging;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder ConfigureLogging(this MauiAppBuilder builder)
    {   
        // LogSessionManager.Initialize has to run before the configuration below, because the file
        // targets read the session paths it sets; called earlier, those paths would still be null.
        builder.Logging.ClearProviders();

        // Initialize the log session manager
        LogSessionManager.Initialize();

        // Configure NLog
        builder.Logging.AddNLog();
        LogManager.Setup().LoadConfiguration(loggingBuilder =>
        {
            loggingBuilder.ForLogger().FilterMinLevel(NLog.LogLevel.Info).WriteToConsole();
            // The archive settings are passed as -1 and the file is held open between writes. Old
            // session files are deleted by LogSessionManager.Initialize at startup.
            loggingBuilder.ForLogger().FilterMinLevel(NLog.LogLevel.Info).WriteToFile(
                fileName: LogSessionManager.GetCurrentSessionLogFilePath(),
                layout: new SimpleLayout("${longdate}|${level:uppercase=true}|${logger}|${message}"),
                encoding: Encoding.UTF8,
                keepFileOpen: true,
                archiveAboveSize: -1,
                maxArchiveFiles: -1,
                maxArchiveDays: -1
            );
            loggingBuilder.ForLogger().FilterMinLevel(NLog.LogLevel.Trace).WriteToFile(
                fileName: LogSessionManager.GetCurrentSessionTraceLogFilePath(),
                layout: new SimpleLayout("${longdate}|${level:uppercase=true}|${logger}|${message}"),
                encoding: Encoding.UTF8,
                keepFileOpen: true,
                archiveAboveSize: -1,
                maxArchiveFiles: -1,
                maxArchiveDays: -1
            );
        });

        var logger = LogManager.GetCurrentClassLogger();
        logger.Info("Logging initialized.");

        return builder;

    }
}
