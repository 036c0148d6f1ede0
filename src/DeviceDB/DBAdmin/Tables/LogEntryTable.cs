/*
 * Keeps the SQLite log table bounded per level. TruncateAll walks every DBSysLogLevel value and
 * calls Truncate, which asks RowCount how many rows that level holds and deletes the excess.
 * GetList defaults to ordering by the stored timestamp.
 */
using Jetty_Mobile.DeviceDB.DBAdmin.Entities;
using Jetty_Mobile.DeviceDB.DBTables;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Enums.DeviceDB;

namespace Jetty_Mobile.DeviceDB.DBAdmin.Tables;

public class LogEntryTable : BaseDBTable<LogEntry>
{
    #region Constructor

    #endregion Constructor

    #region Public Methods

    public override IEnumerable<LogEntry> GetList(
        string orderByClause = "LogDateTimeSeconds")
    {
        return base.GetList(orderByClause);
    }
    
    public void TruncateAll()
    {
        try
        {
            foreach (var logLevel in Enum.GetValues(typeof(DBSysLogLevel)))
            {
                Truncate((DBSysLogLevel)logLevel);
            }
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }
    }

    public void Truncate(
        DBSysLogLevel logLevel,
        long rowsToKeep = 50)
    {
        var currentRows = RowCount(logLevel);
        // Example: 70 Error rows with the default 50 to keep gives deleteCount 20; 50 or fewer
        // rows gives zero or less, and nothing is deleted.
        var deleteCount = currentRows - rowsToKeep;

        if (deleteCount > 0)
        {
            try
            {
                // The subquery picks only IDs of the given level, capped at deleteCount, so other
                // levels keep their rows.
                string query = $"DELETE FROM {_tableName} WHERE ID IN (SELECT ID FROM {_tableName} WHERE LogLevelID = ? LIMIT ?)";
                _db.Execute(query, (int)logLevel, deleteCount);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
        }
    }

    public long RowCount(DBSysLogLevel logLevel)
    {
        // If the query throws, the count stays 0, so Truncate deletes nothing for that level.
        var count = 0L;
        
        try
        {
            string query = $"SELECT COUNT(*) FROM {_tableName} WHERE LogLevelID = ?";
            count = _db.ExecuteScalar<long>(query, (int)logLevel);
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }

        return count;
    }
    #endregion Public Methods
}
