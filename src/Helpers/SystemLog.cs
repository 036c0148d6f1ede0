/*
 * Writes application log records to the device database. Five level-specific methods stamp the
 * current local time and their own DBSysLogLevel. They take the calling member, file path and line
 * from caller-info attributes and pass everything to Log. Log copies the values into a new
 * LogEntry and hands it to LogEntries.Save. No state is kept between calls.
 */
using System.Runtime.CompilerServices;
using Jetty_Mobile.DeviceDB.DBAdmin.Entities;
using static Jetty_Mobile.DeviceDB.LocalTables;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.Enums.DeviceDB;

namespace Jetty_Mobile.Helpers;

public static class SystemLog
{
    #region "Base Log Implementation"
    /// <summary>
    /// Central sink for every level wrapper. It can also be called directly to record an entry with
    /// an explicit level and timestamp, such as one captured earlier.
    /// </summary>
    public static void Log(DBSysLogLevel logLevel, DateTime logDateTime, int status, string messageText, string memberName, string sourceFilePath, int sourceLineNumber)
    {
        var dbLogEntry = new LogEntry();
        dbLogEntry.LogDateTime = logDateTime;
        dbLogEntry.LogLevel = logLevel;
        dbLogEntry.Status = status;
        dbLogEntry.MessageText = messageText;
        dbLogEntry.MemberName = memberName;
        dbLogEntry.SourceFilePath = sourceFilePath;
        dbLogEntry.SourceLineNumber = sourceLineNumber;

        // There is no exception handling here, so anything Save throws reaches the caller of the
        // logging method.
        LogEntries.Save(dbLogEntry);
    }
    #endregion

    #region "Logging Methods"
    /// <summary>
    /// The three optional parameters are filled in at the call site. A call like LogDiagnostic(0,
    /// "started") records the calling method's name, its source file and its line; passing them
    /// explicitly overrides that.
    /// </summary>
    public static void LogDiagnostic(int status, string messageText,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
    {
        // DateTime.Now is local time, so every entry carries the device's local clock rather than
        // UTC.
        Log(DBSysLogLevel.Diagnostic, DateTime.Now, status, messageText, memberName, sourceFilePath, sourceLineNumber);
    }
    public static void LogError(int status, string messageText,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
    {
        Log(DBSysLogLevel.Error, DateTime.Now, status, messageText, memberName, sourceFilePath, sourceLineNumber);
    }
    public static void LogFailure(int status, string messageText,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
    {
        Log(DBSysLogLevel.Failure, DateTime.Now, status, messageText, memberName, sourceFilePath, sourceLineNumber);
    }
    public static void LogInformation(int status, string messageText,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
    {
        Log(DBSysLogLevel.Information, DateTime.Now, status, messageText, memberName, sourceFilePath, sourceLineNumber);
    }
    public static void LogWarning(int status, string messageText,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
    {
        Log(DBSysLogLevel.Warning, DateTime.Now, status, messageText, memberName, sourceFilePath, sourceLineNumber);
    }
    #endregion

}
