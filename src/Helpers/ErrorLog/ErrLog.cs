using System.Diagnostics;
using Jetty_Mobile.Helpers.Enums.DeviceDB;

namespace Jetty_Mobile.Helpers.ErrorLog;

/// <summary>
/// Logs errors to the device's log table (through <see cref="SystemLog"/>) and to the debug output.
/// </summary>
public static class ErrLog
{
    // Set while an entry is written, so that an error raised by the log table itself is not logged again.
    [ThreadStatic]
    private static bool _isLogging;

    public static void Log(Exception ex, bool isCriticalError = false)
    {
        // The app's own frame nearest to the throw (framework frames have no source file).
        StackFrame frame = ex == null ? null : new StackTrace(ex, true).GetFrames().FirstOrDefault(f => f.GetFileName() != null);
        Write(isCriticalError, ex?.HResult ?? 0, ex?.ToString(), frame?.GetMethod()?.Name ?? ex?.TargetSite?.Name, frame?.GetFileName(), frame?.GetFileLineNumber() ?? 0);
    }

    public static void Log(Exception ex, string sourceFile, string method, bool isCriticalError = false)
    {
        Write(isCriticalError, ex?.HResult ?? 0, ex?.ToString(), method, sourceFile, 0);
    }

    public static void Log(string sourceFile, string method, Exception ex)
    {
        Log(ex, sourceFile, method);
    }

    public static void Log(string sourceFile, string method, string message)
    {
        Write(false, 0, message, method, sourceFile, 0);
    }

    private static void Write(bool isCriticalError, int status, string message, string method, string sourceFile, int lineNumber)
    {
        DBSysLogLevel level = isCriticalError ? DBSysLogLevel.Failure : DBSysLogLevel.Error;

        Debug.WriteLine($"[{level}] {sourceFile} {method}: {message}");

        if (_isLogging)
            return;

        try
        {
            _isLogging = true;
            SystemLog.Log(level, DateTime.Now, status, message ?? "", method ?? "", sourceFile ?? "", lineNumber);
        }
        catch (Exception logEx)
        {
            Debug.WriteLine($"ErrLog: unable to write to the log table: {logEx.Message}");
        }
        finally
        {
            _isLogging = false;
        }
    }
}
