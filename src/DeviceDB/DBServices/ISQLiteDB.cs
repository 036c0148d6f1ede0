/*
 * Exposes a SQLite connection, the database file name and the last error message.
 */
using SQLite;

namespace Jetty_Mobile.DeviceDB.DBServices;

public interface ISQLiteDB
{
    string GetLastErrorMessage();
    string GetDBFilename();
    SQLiteConnection GetConnection();
}
