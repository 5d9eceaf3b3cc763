/*
 * Turns exceptions into text and reports them. GetAllMessages walks the inner-exception chain,
 * putting each message on a new line one tab deeper. ToLogString builds a longer report with type
 * names and stack frames: it adds the caller's file-and-line frames under the exception's own
 * frames and recurses into inner exceptions with deeper indentation. DispatchToErrorTrackingSystem
 * sends an exception to Sentry and falls back to the registered logger if that throws.
 */
using Microsoft.Extensions.Logging;
using Sentry;
using System.Text;
using System.Text.RegularExpressions;

namespace CYTADOR.ZALTAZO.Mobile.Utils.Extensions;

public static class ExceptionExtensions
{
    public static string GetAllMessages(this Exception exception)
    {
        StringBuilder builder = new StringBuilder();
        GetExceptionMessagesRecursive(0, exception, builder);

        return builder.ToString();
    }

    /// <summary>
    /// Depth-first along InnerException. For example, outer "A" with inner "B" gives "A", a
    /// newline, a tab, then "B". Only the first message has no newline in front of it, so the text
    /// never ends with a line break.
    /// </summary>
    private static void GetExceptionMessagesRecursive(int level, Exception exception, StringBuilder sb)
    {
        if (level > 0)
        {
            sb.Append(Environment.NewLine);
        }
        for (var i = 0; i < level; i++)
        {
            sb.Append('\t');
        }

        sb.Append(exception.Message);
        if (exception.InnerException != null)
        {
            GetExceptionMessagesRecursive(level + 1, exception.InnerException, sb);
        }
    }

    public static string ToLogString(this Exception exception)
    {
        // Environment.StackTrace records where ToLogString is called, not where the exception was
        // thrown.
        return ToLogString(exception, Environment.StackTrace, 0);
    }


    public static string ToLogString(Exception exception, string environmentStackTrace, int level)
    {
        List<string> stackTraceLogCleanedUp = GetUserStackTraceLines(environmentStackTrace);
        if (stackTraceLogCleanedUp.Count > 0)
            stackTraceLogCleanedUp.RemoveAt(0);

        List<string> exceptionStacktrace = GetStackTraceLines(exception.StackTrace);
        exceptionStacktrace.AddRange(stackTraceLogCleanedUp);

        StringBuilder logstring = new StringBuilder();

        string tabulator = "";
        for (var i = 0; i < level; i++)
        {
            tabulator += "\t";
        }

        logstring.Append($"Exception ({exception.GetType().FullName}): ");
        // Continuation lines of a multi-line message get this level's tabs.
        logstring.AppendLine(exception.Message.Replace("\n", "\n" + tabulator));

        foreach (var item in exceptionStacktrace)
        {
            logstring.Append('\t');
            logstring.Append(tabulator);
            logstring.AppendLine(item);
        }


        if (exception.InnerException != null)
        {
            // Inner reports get the same environment trace, so each nesting level repeats the
            // caller frames after its own frames.
            string subexception = ToLogString(exception.InnerException, environmentStackTrace, level + 1);
            logstring.Append('\t');
            logstring.Append(tabulator);
            logstring.Append("Inner ");
            logstring.AppendLine(subexception);
        }

        return logstring.ToString();
    }

    private static List<string> GetStackTraceLines(string stackTrace)
    {
        if (string.IsNullOrEmpty(stackTrace))
            return new List<string>();

        var stringSeparators = new[] { Environment.NewLine };
        var stacktrace = stackTrace.Split(stringSeparators, StringSplitOptions.None).ToList();

        return stacktrace;
    }

    private static List<string> GetUserStackTraceLines(string fullStackTrace)
    {
        List<string> filteredStackTrace = new List<string>();

        if (string.IsNullOrEmpty(fullStackTrace))
            return filteredStackTrace;

        // Define a regex to match lines we want to keep (i.e., file paths)
        var fileRegex = new Regex(@"([^\)]*\)) in (.*):line (\d)*$");

        // Only lines of the form "...) in path:line N" are kept, so frames without source file
        // information are dropped.
        foreach (var line in GetStackTraceLines(fullStackTrace))
        {
            // Skip system/library lines we want to filter out
            if (fileRegex.IsMatch(line))
            {
                filteredStackTrace.Add(line);
            }
        }

        return filteredStackTrace;
    }

    public static async void DispatchToErrorTrackingSystem(this Exception ex, string customMessage = null)
    {
    
        var exception = ex;

        // A custom message wraps the original as its inner exception, so Sentry receives both.
        if (!string.IsNullOrWhiteSpace(customMessage))
            exception = new Exception(customMessage, ex);

        try
        {
            SentrySdk.CaptureException(exception);
            // Waits up to two seconds for the event to be sent. The method is async void, so
            // callers carry on without waiting.
            await SentrySdk.FlushAsync(TimeSpan.FromSeconds(2));
        }
        catch (Exception)
        {
            // If capture or flush throws, the original exception is logged, not the wrapper.
            ServicesProviderUtil.GetService<ILogger>().LogError(ex, ex.Message);
        }       
    }
}
