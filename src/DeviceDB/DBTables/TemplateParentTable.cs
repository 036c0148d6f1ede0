using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Models.Templates;

namespace Jetty_Mobile.DeviceDB.DBTables
{
    /// <summary>
    /// The <see cref="TemplateParentTable"/> class contains methods related to the TemplateParent DB Table.
    /// </summary>
    public class TemplateParentTable : BaseDBTable<TemplateParent>
    {
        /// <summary>
        /// This initializes an instance of the <see cref="TemplateParentTable"/> class.
        /// </summary>
        public TemplateParentTable() : base()
        { }

        /// <summary>
        /// This method saves the downloaded Template items retrieved from remote target to the device database repository.
        /// </summary>
        /// <param name="items">The items parameter contains a list of Template items.</param>
        /// <returns> Returns an integer with the number of Template items saved.</returns>
        public int SaveDownloadedItems(IEnumerable<TemplateModel> items)
        {
            // count doubles as the next SortIndex. Each saved item takes the current count, then
            // count grows by one plus its saved descendants, so children sort directly under their
            // parent. Roots A and B, with A having children A1 and A2, give A=0, A1=1, A2=2, B=3.
            int count = 0;
            // Only items with parent 0 start a tree, ordered by menu_order. An item whose parent
            // id is not in the list is never reached.
            try
            {
                // Process page of Template items, if available
                if (items.Count() > 0)
                {
                    // Process items in ascending order.
                    foreach (var item in items.Where(i => i.parent == 0).OrderBy(o => o.menu_order))
                    {
                        // Build database entity object
                        TemplateParent templateParent = new TemplateParent(item, count);

                        // Update or insert Template Parent entity. 
                        int result = Save(templateParent);
                        // When a save fails, that item's children are skipped too, and the next
                        // item reuses its index.
                        if (result != -1)
                        {
                            // Increment count to represent next item order
                            count++;

                            // Save children items
                            count += SaveDownloadedChildren(items, item.id.Value, count, 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from child levels are caught in SaveDownloadedChildren, so only a
                // failure at root level ends the pass here.
                ErrLog.Log(ex);
            }
            return count;
        }

        /// <summary>
        /// This method saves the downloaded Template children items to the device database repository.
        /// </summary>
        /// <param name="items">The items parameter contains a list of Template items.</param>
        /// <param name="parentID">The parentID parameter contains the ID of the parent object.</param>
        /// <param name="baseIndex">The baseIndex  parameter contains the index to base the subsequent items in this list. It is usually the parent sort index plus one.</param>
        /// <param name="parentDepth">The parentDepth parameter contains the display level number of the parent. Children are indented one level deeper.</param>
        /// <returns> Returns an integer with the number of children items saved.</returns>
        private int SaveDownloadedChildren(IEnumerable<TemplateModel> items, int parentID, int baseIndex, int parentDepth)
        {
            // count is local to this level; adding baseIndex gives the SortIndex across the whole
            // list. Children keep the order they have in items and are not sorted.
            int count = 0;
            try
            {
                // Process the child items of the parent.
                foreach (var item in items.Where(i => i.parent == parentID))
                {
                    // Build database entity object
                    TemplateParent templateParent = new TemplateParent(item, count + baseIndex, parentDepth + 1);

                    // Update or insert Template Parent entity. 
                    int result = Save(templateParent);
                    // Adding the nested descendants to count pushes the following siblings below
                    // them in sort order.
                    if (result != -1)
                    {
                        // Increment count to represent next item order
                        count++;

                        // Save children items
                        count += SaveDownloadedChildren(items, item.id.Value, count + baseIndex, parentDepth + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here drops this parent's remaining children but still returns the
                // count saved so far, so the caller's later indices follow on without a gap.
                ErrLog.Log(ex);
            }
            return count;
        }
    }
}
