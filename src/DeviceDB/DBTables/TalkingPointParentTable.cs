using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Models.TalkingPoints;

namespace Jetty_Mobile.DeviceDB.DBTables
{
    /// <summary>
    /// The <see cref="TalkingPointParentTable"/> class contains methods related to the TalkingPointParent DB Table.
    /// </summary>
    public class TalkingPointParentTable : BaseDBTable<TalkingPointParent>
    {
        /// <summary>
        /// This initializes an instance of the <see cref="TalkingPointParentTable"/> class.
        /// </summary>
        public TalkingPointParentTable() : base()
        { }

        /// <summary>
        /// This method saves the downloaded Talking Point items retrieved from remote target to the device database repository.
        /// </summary>
        /// <param name="items">The items parameter contains a list of Talking Point items.</param>
        /// <returns> Returns an integer with the number of Talking Point items saved.</returns>
        public int SaveDownloadedItems(IEnumerable<TalkingPointModel> items)
        {

            int count = 0;
            // The table is cleared before writing, even when items is empty, so an empty download
            // leaves it empty. If a save throws partway through, the rest are skipped and the
            // table keeps only the rows written before the failure.
            try
            {
                // Clear Talking Point Parent table contents
                ClearTableContents();

                // Process page of Talking Point  items, if available
                if (items.Count() > 0)
                {
                    // Items are stored in the order given; no sort is applied here.
                    foreach (var item in items)
                    {
                        // Build database entity object
                        TalkingPointParent talkingPointParent = new TalkingPointParent(item);

                        // Update or insert Talking Point Parent entity. 
                        int result = Save(talkingPointParent);
                        if (result != -1)
                        {
                            count++;
                        }
                    }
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
