using Jetty_Mobile.Helpers.Enums.DeviceDB;
using Jetty_Mobile.Helpers.Extensions;
using SQLite;

namespace Jetty_Mobile.DeviceDB.DBEntities
{
    /// <summary>
    /// The <see cref="BaseDBEntity"/> class contains properties and methods related to base table properties.
    /// </summary>
    public class BaseDBEntity
    {
        /// <summary>
        /// This initializes an instance of the <see cref="BaseDBEntity"/> class.
        /// </summary>
        public BaseDBEntity()
        {}

        /// <summary>
        ///  This property contains the ID of the item.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrementAttribute]
        public virtual int ID { get; set; } = 0;

        /// <summary>
        ///  This property contains the status of the edit in ID format. Use the EditStatus property for the actual value.
        /// </summary>
        public int EditStatusID { get; set; } = (int)DBEditStatus.New;

        /// <summary>
        ///  This property contains the status of the edit in a string format. This is a ignored property for SQLite database.
        /// </summary>
        [SQLite.Ignore]
        public DBEditStatus EditStatus
        {
            get
            {
                // The stored integer is cast back without a check, so a number not defined in
                // DBEditStatus comes back as an unnamed enum value.
                return (DBEditStatus)EditStatusID;
            }
            set
            {
                EditStatusID = (int)value;
                // Setting EditStatus also stamps EditStatusDate with the current local time, so
                // assigning the same status again still moves the date forward.
                EditStatusDate = DateTime.Now;
            } }

        /// <summary>
        ///  This property contains the date of the Edit status in seconds in a long format.
        /// </summary>
        public long EditStatusDateSeconds { get; set; } = DateTimeExtensions.ToUnixTimeSeconds(DateTime.Now);

        /// <summary>
        ///  This property contains the date of the Edit status in a date format. This is a ignored property for SQLite database.
        /// </summary>
        [SQLite.Ignore]
        public DateTime EditStatusDate
        {
            get
            {
                return EditStatusDateSeconds.ToDateTime();
            }
            set
            {
                // Only whole seconds are kept in the long, so any fraction of a second is lost on
                // the round trip.
                EditStatusDateSeconds = value.ToUnixTimeSeconds();
            } }
    }
}
