/*
 * Gives each app run its own log file and trace file in the cache directory, named by a new GUID.
 * Initialize sets the session id and paths once, creates the logs and logs/traces folders, and
 * deletes older files. The getters then return those paths or open read streams on them. Before
 * Initialize runs, the path and id getters return null.
 */
using Microsoft.Maui.Storage;
using NLog;

namespace CYTADOR.ZALTAZO.Mobile.Utils.Logging
{
    public static class LogSessionManager
    {
        /// <summary>
        /// Cleanup runs before the current session's files exist, so up to ten older logs and two
        /// older traces remain next to the new ones.
        /// </summary>
        private const int MAX_STORED_LOG_FILES_COUNT = 10;
        private const int MAX_STORED_TRACE_LOG_FILES_COUNT = 2;

        private static string _sessionId;
        private static string _logDirectory;
        private static string _traceLogsDirectory;
        private static string _logFilePath;
        private static string _traceLogFilePath;
        

        public static void Initialize()
        {
            // A non-empty session id means Initialize has already run, so repeated calls keep the
            // same session and files.
            if (!string.IsNullOrEmpty(_sessionId))
                return;


            //Generate new session id, use session id to create new log file
            _sessionId = Guid.NewGuid().ToString();
            _logDirectory = Path.Combine(FileSystem.Current.CacheDirectory, "logs");
            _traceLogsDirectory = Path.Combine(_logDirectory, "traces");
            _logFilePath = Path.Combine(_logDirectory, $"{_sessionId}.log");            
            _traceLogFilePath = Path.Combine(_traceLogsDirectory, $"trace_{_sessionId}.log");

            //Create log folder if not exists
            if (!Directory.Exists(_logDirectory))
            {
                Directory.CreateDirectory(_logDirectory);
            }

            if (!Directory.Exists(_traceLogsDirectory))
            {
                Directory.CreateDirectory(_traceLogsDirectory);
            }
            
            // Runs after the folders are created, because Directory.GetFiles throws on a missing
            // directory.
            CleanupOldLogFiles();
        }

        public static string GetCurrentSessionId()
        {
            return _sessionId;
        }

        public static string GetCurrentSessionLogFilePath()
        {
            return _logFilePath;
        }

        public static string GetCurrentSessionTraceLogFilePath()
        {
            return _traceLogFilePath;
        }

        public static Stream? GetCurrentSessionLogFile()
        {
            if (!File.Exists(_logFilePath))
                return null;

            // Returns null while the file does not exist, for example before anything has been
            // logged. The caller must dispose the stream.
            return File.OpenRead(_logFilePath);
        }

        public static Stream? GetCurrentSessionTraceLogFile()
        {
            if (!File.Exists(_traceLogFilePath))
                return null;

            return File.OpenRead(_traceLogFilePath);
        }

        /// <summary>
        /// Sorts newest first by creation time and skips the first N; for example, 13 logs with a
        /// limit of 10 deletes the 3 oldest. GetFiles searches only the top directory, so trace
        /// files in the subfolder are not counted as logs.
        /// </summary>
        private static void CleanupOldLogFiles()
        {
            //Log files
            var oldLogFiles = Directory.GetFiles(_logDirectory, "*.log")
                .OrderByDescending(f => File.GetCreationTime(f))
                .ToList()
                .Skip(MAX_STORED_LOG_FILES_COUNT);

           
            foreach (var file in oldLogFiles)
            {
                try
                {
                    File.Delete(file);                    
                }
                catch (Exception ex)
                {

                    // A failed delete is written to the console and skipped, so one file that
                    // cannot be deleted does not stop the cleanup.
                    Console.WriteLine($"Failed to delete log file {file}: {ex.Message}");                    
                }
            }


            //Trace log files
            var oldTraceLogFiles = Directory.GetFiles(_traceLogsDirectory, "*.log")
                .OrderByDescending(f => File.GetCreationTime(f))
                .ToList()
                .Skip(MAX_STORED_TRACE_LOG_FILES_COUNT);


            foreach (var file in oldTraceLogFiles)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {

                    Console.WriteLine($"Failed to delete trace log file {file}: {ex.Message}");
                }
            }
        }
    }
}
