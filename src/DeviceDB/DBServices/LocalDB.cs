using Jetty_Mobile.DeviceDB.DBAdmin.Entities;
using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using SQLite;
using Jetty_Mobile.Helpers.Extensions;
using System.Diagnostics;

namespace Jetty_Mobile.DeviceDB.DBServices
{
    /// <summary>
    /// The <see cref="LocalDB"/> class contains methods realted to SQLite database management.
    /// </summary>
    public class LocalDB
    {
        /// <summary>
        /// Static, so GetSize reports the file of the most recently constructed LocalDB.
        /// </summary>
        private static string? _dbname;

        // Create SQLite connection
        private readonly SQLiteConnection _conn;
        /// <summary>
        /// Both connections open the same file. Calls through the async connection do not take
        /// _locker; FullMutex has SQLite serialize access on each connection.
        /// </summary>
        private readonly SQLiteAsyncConnection _aconn;

        // Create a lock object for thread-safe operations on the database
        private static object _locker = new Object();

        // If an exception occurs, this property has the last message
        public string LastErrorMessage = "DBOK";

        /// <summary>
        /// This initializes an instance of the <see cref="LocalDB"/> class.
        /// </summary>
        public LocalDB()
        {
            // "DBOK" means no error. Any failure replaces it with a message that starts with
            // "LocalDB: ".
            LastErrorMessage = "DBOK";
            try
            {
                _dbname = DeviceDBConstants.DatabasePath;    // Useful when requesting the database size

                // Open the database connection
                // Note: It is important to open this object connection once as the other parts of the code now includes "using"  statements.
                if (LastErrorMessage == "DBOK")
                {
                    // Build the synchronous connection
                    _conn = new SQLiteConnection(DeviceDBConstants.DatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, storeDateTimeAsTicks: true);

                    // Build the asynchronous connection
                    _aconn = new SQLiteAsyncConnection(DeviceDBConstants.DatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, storeDateTimeAsTicks: true);

                    // Init database with appropriate tables.
                    Task.Run(InitDB).Wait();
                }
            }
            catch (Exception ex)
            {
                // If a connection constructor throws, the connection fields stay null, and
                // GetConnection or GetAsyncConnection return null.
                ErrLog.Log(ex);
                LastErrorMessage = "LocalDB: " + ex.Message;
            }
        }

        /// <summary>
        /// This method returns the current Local DB synchronous connection.
        /// </summary>
        /// <returns>Returns SQLiteConnection.</returns>
        public SQLiteConnection GetConnection()
        {
            return _conn;
        }

        /// <summary>
        /// This method returns the current Local DB asynchronous connection.
        /// </summary>
        /// <returns>Returns SQLiteAsyncConnection.</returns>
        public SQLiteAsyncConnection GetAsyncConnection()
        {
            return _aconn;
        }

        /// <summary>
        /// This method initializes the local database with appropriate system tables.
        /// </summary>
        private async Task InitDB()
        {
            // Both steps return false rather than throw, so the data tables are still created when
            // the system tables fail.
            try
            {
                // Persist this data as permanent tables for Jetty
                await CreateSystemTables();

                // Persist this data as permanent tables for Jetty
                await CreateDBTables();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                LastErrorMessage = "LocalDB: " + ex.Message;
            }
        }

        /// <summary>
        /// This method synchronously creates a database table if it does not exist.
        /// </summary>
        public void CreateDBTable<TDBItem>()
        {
            try
            {
                lock (_locker)
                {
                    // sqlite-net creates the table if it is missing and adds any new columns to an
                    // existing table, keeping existing rows.
                    _conn.CreateTable<TDBItem>(CreateFlags.None);
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                // The original exception type is lost; callers only see a plain Exception whose
                // message starts with "CreateDBTable: ".
                throw new Exception("CreateDBTable: " + ex.Message);
            }
        }

        /// <summary>
        /// This method synchronously removes the database table object. THIS WILL DELETE ALL DATA FROM THE TABLE.
        /// </summary>
        public void DropDBTable<TDBItem>()
        {
            lock (_locker)
            {
                _conn.DropTable<TDBItem>();
            }
        }

        /// <summary>
        /// This method synchronously deletes all the data in a database table by recreating the table.
        /// </summary>
        public void ResetDBTable<TDBItem>()
        {
            lock (_locker)
            {
                // Drop and create share one lock, so no other synchronous call sees the table
                // missing. This is not a transaction, so a failed create leaves no table.
                _conn.DropTable<TDBItem>();
                _conn.CreateTable<TDBItem>();
            }
        }

        /// <summary>
        /// This method complies the local DB file size.
        /// </summary>
        /// <returns>Returns a long of the current database file size.</returns>
        public long GetSize()
        {
            // A missing file or an unset path throws and is reported as size 0.
            try
            {
                var dbInfo = new FileInfo(_dbname);

                return dbInfo == null ? 0 : dbInfo.Length;
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                return 0;
            }
        }

        /// <summary>
        /// This method synchronously saves an item to the database. It will either build a new record or update an existing record.
        /// </summary>
        public int SaveItem<TDBItem>(TDBItem item)
        {
            lock (_locker)
            {
                // Stored as property as Update will change the primary key over to the underlying object.
                int newID = ((BaseDBEntity)(object)item).ID;

                try
                {
                    // Update returns the number of rows changed; 0 means no row has this primary
                    // key, so the item is inserted instead.
                    if (_conn.Update(item) == 0)
                    {
                        // There were no rows found, so update did not work.  Insert.
                        newID = -1;
                        if (_conn.Insert(item) != 0)
                        {
                            // After an insert, sqlite-net writes the new auto-increment key back
                            // onto the item, so the ID is read again. Result: the existing ID, the
                            // new ID, or -1 on failure.
                            newID = ((BaseDBEntity)(object)item).ID;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrLog.Log(ex);
                    newID = -1;
                }

                return newID;
            }
        }

        /// <summary>
        /// This method synchronously deletes an item from the database.
        /// </summary>
        public int Delete<TDBItem>(int id)
        {
            lock (_locker)
            {
                // Returns the number of rows deleted, 0 when no row has this id.
                return _conn.Delete<TDBItem>(id);
            }
        }

        /// <summary>
        /// This method synchronously deletes all items of a table from the database.
        /// </summary>
        public int DeleteAll<TDBItem>()
        {
            lock (_locker)
            {
                return _conn.DeleteAll<TDBItem>();
            }
        }

        /// <summary>
        /// This method synchronously executes an SQL query based upon the provided query and arguments.
        /// </summary>
        public int Execute(string query, params object[] args)
        {
            lock (_locker)
            {
                return _conn.Execute(query, args);
            }
        }

        /// <summary>
        /// This method synchronously executes an SQL query based upon the provided query and arguments.  This method returns an object.
        /// </summary>
        public TDBItem? ExecuteScalar<TDBItem>(string query, params object[] args)
        {
            lock (_locker)
            {
                return _conn.ExecuteScalar<TDBItem>(query, args);
            }
        }

        // PERSISTENT DATABASE

        /// <summary>
        /// This method synchronously gets an item from the database.
        /// </summary>
        public TDBItem? Get<TDBItem>(int id) where TDBItem : new()
        {
            lock (_locker)
            {
                // sqlite-net throws when no row matches instead of returning null.
                return _conn.Get<TDBItem>(id);
            }
        }

        /// <summary>
        /// This method synchronously retrieves all items in the database for the specified view/query.
        /// </summary>
        public IEnumerable<TDBItem> GetItems<TDBItem>() where TDBItem : new()
        {
            lock (_locker)
            {
                Debug.WriteLine("Entering GetItems method");
                // ToList reads all rows while the lock is still held, so the caller never
                // enumerates the connection outside the lock.
                List<TDBItem> result = _conn.Table<TDBItem>().Select(i => i).ToList();
                Debug.WriteLine($"Exiting GetItems method with {result.Count} records.");
                return result;
            }
        }

        /// <summary>
        /// This method synchronously performs an insert query on the collection of items provided.
        /// </summary>
        public int InsertAll(System.Collections.IEnumerable items, bool runInTransaction = true)
        {
            lock (_locker)
            {
                // With runInTransaction true, either every item is inserted or none is.
                return _conn.InsertAll(items, runInTransaction);
            }
        }

        /// <summary>
        /// This method synchronously retrieves all items in the database for the specified query.
        /// </summary>
        public IEnumerable<TDBItem> Query<TDBItem>(string query, object[] args) where TDBItem : new()
        {
            lock (_locker)
            {
                return _conn.Query<TDBItem>(query, args);
            }
        }

        /// <summary>
        /// This method is called on database initialization to create system tables being the following.
        /// 1. LogEntry             - This includes Error log entries. 
        /// 2. LoginDomain          - This includes the site domains/instance to creating the targeted API URL.
        /// 3. UserSetting          - This includes the user settings.
        /// </summary>
        /// <returns>System.Threading.Tasks.Task</returns>
        private async Task<bool> CreateSystemTables()
        {
            bool success = true;

            try
            {
                var tableTypes = new[]
                {
                    typeof(LogEntry),
                    typeof(LoginDomain),
                    typeof(UserSetting),
                };

                // Build database tables based upon the table objects above.
                await _aconn.CreateTablesAsync(CreateFlags.None, tableTypes);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                LastErrorMessage = "LocalDB: " + ex.Message;

               // On failure the boolean result is false as well, and the message is also kept in
               // LastErrorMessage.
               success = false;
            }

            return success;
        }

        /// <summary>
        /// This method drop all system tables being the following.
        /// 1. LogEntry             - This includes Error log entries. 
        /// 2. LoginDomain          - This includes the site domains/instance to creating the targeted API URL.
        /// 3. UserSetting          - This includes the user settings.
        /// </summary>
        /// <returns>System.Threading.Tasks.Task</returns>
        private async Task<bool> DropSystemTables()
        {
            bool success = true;

            try
            {
                // THIS WILL DELETE THE DATA within these tables.
                await _aconn.DropTableAsync<LogEntry>();
                // The drops run in order; a failure stops the drops after it. Unlike the create
                // methods, this does not set LastErrorMessage.
                await _aconn.DropTableAsync<LoginDomain>();
                await _aconn.DropTableAsync<UserSetting>();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);

                success = false;
            }

            return success;
        }

        /// <summary>
        /// This method is called on database initialization to create database tables being the following.
        /// 1. TalkingPointParent   - This table contains the Talking Points shown in the Talking Point Dashboard page.
        /// 2. Status               - This includes the statuses an item may have.
        /// </summary>
        /// <returns>System.Threading.Tasks.Task</returns>
        private async Task<bool> CreateDBTables()
        {
            bool success = true;

            try
            {
                var tableTypes = new[]
                {
                    typeof(TalkingPointParent),
                    typeof(Status)
                };

                // Build database tables based upon the table objects above.
                await _aconn.CreateTablesAsync(CreateFlags.None, tableTypes);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                LastErrorMessage = "LocalDB: " + ex.Message;

                success = false;
            }

            return success;
        }


        /// <summary>
        /// This method drops the database tables being the following.
        /// 1. TalkingPointParent   - This table contains the Talking Points shown in the Talking Point Dashboard page.
        /// </summary>
        /// <returns>System.Threading.Tasks.Task</returns>
        private async Task<bool> DropDBTables()
        {
            bool success = true;

            try
            {
                // THIS WILL DELETE THE DATA within these tables.
                await _aconn.DropTableAsync<TalkingPointParent>();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);

                success = false;
            }

            return success;
        }
    }
}
