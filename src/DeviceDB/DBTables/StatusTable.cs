using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.DeviceDB.DBTables
{
    /// <summary>
    /// The <see cref="StatusTable"/> class contains methods related to the Status DB Table.
    /// </summary>
    public class StatusTable : BaseDBTable<Status>
    {
        /// <summary>
        /// This initializes an instance of the <see cref="StatusTable"/> class.
        /// </summary>
        public StatusTable() : base()
        { }
        /// <summary>
        /// This method saves the downloaded Status items retrieved from remote target to the device database repository.
        /// </summary>
        /// <param name="item">The item parameter contains the Status definition with its Status items.</param>
        /// <returns> Returns an integer with the number of Status items saved.</returns>
        public int SaveDownloadedItems(StatusDefinition item)
        {
            int count = 0;

            // Save status items to database, if available
            count += SaveStatusItem(item.publish);
            count += SaveStatusItem(item.future);
            count += SaveStatusItem(item.draft);
            count += SaveStatusItem(item.pending);
            count += SaveStatusItem(item.Private);
            count += SaveStatusItem(item.trash);

            // The total ranges from 0 to 6, one for each status field.
            return count;
        }
        /// <summary>
        /// Each status is saved in its own try block, so a failure on one is logged and counts 0
        /// without stopping the others.
        /// </summary>
        private int SaveStatusItem(StatusDetails? details)
        {
            int count = 0;
            try
            {
                // Build database entity object
                Status status = new Status(details);

                // Update or insert Status entity.
                int result = Save(status);
                // Only a result of -1 is treated as failure; any other result counts as one saved
                // status.
                if (result != -1)
                {
                    count++;
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
            return count;
        }
    }
}
