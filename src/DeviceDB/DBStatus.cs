/*
 * Holds the outcome of an operation: a success flag and message set at construction, plus a new ID
 * and an affected-item count, both of which stay zero until a caller sets them.
 */
namespace Jetty_Mobile.DeviceDB
{
    public class DBStatus
    {
        public DBStatus(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        #region Properties

        #region NewID

        public int NewID { get; set; } = 0;

        #endregion NewID

        #region ItemsAffected

        public int ItemsAffected { get; set; } = 0;

        #endregion ItemsAffected

        #region Success

        public bool Success { get; set; }

        #endregion Success

        #region Message

        public string Message { get; set; }

        #endregion Message

        #endregion Properties
    }
}
