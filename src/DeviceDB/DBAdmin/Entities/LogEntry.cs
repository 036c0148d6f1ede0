/*
 * Maps one log record to a SQLite table named after the class. The ignored LogDateTime and
 * LogLevel properties are not stored as columns; on each access they convert to and from the
 * stored LogDateTimeSeconds and LogLevelID values.
 */
using System;
using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.Helpers.Enums.DeviceDB;
using SQLite;
using Jetty_Mobile.Helpers.Extensions;

namespace Jetty_Mobile.DeviceDB.DBAdmin.Entities;

[Table(nameof(LogEntry))]
public class LogEntry : BaseDBEntity
{
    [Ignore] public DateTime LogDateTime
    {
        get => LogDateTimeSeconds.ToDateTime();
        set => LogDateTimeSeconds = value.ToUnixTimeSeconds();
    }
    public long LogDateTimeSeconds { get; set; }
    [Ignore] public DBSysLogLevel LogLevel
    {
        get => (DBSysLogLevel)LogLevelID;
        set => LogLevelID = (int)value;
    }
    /// <summary>
    /// Zero reads back as DBSysLogLevel.Invalid until a level is set.
    /// </summary>
    public int LogLevelID { get; set; } = 0;
    public int Status { get; set; } = 0;
    public string MessageText { get; set; } = "";
    public string MemberName { get; set; } = "";
    public string SourceFilePath { get; set; } = "";
    public int SourceLineNumber { get; set; } = 0;
}
