/*
 * Stores downloaded approver models in the local table. Each model is converted to an
 * ExternalApprover entity and saved through the inherited Save, and the method returns how many
 * saves succeeded.
 */
using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Services.Posts;

namespace Jetty_Mobile.DeviceDB.DBTables;

public class ApproverTable : BaseDBTable<DBEntities.ExternalApprover>
{
    public ApproverTable()
        : base()
    {
    }

    public int SaveDownloadedItems(IEnumerable<ApproverModel> items)
    {
        int ret = 0;

        try
        {
            if (items.Count() > 0)
            {
                foreach (ApproverModel item in items)
                {
                    ExternalApprover entity = new ExternalApprover(item);
                    int id = Save(entity);
                    // Save returns -1 on failure, so only successful rows are counted. For
                    // example, three items with one failed save return 2.
                    if (id != -1)
                        ret += 1;
                }
            }
        }
        catch (Exception ex)
        {
            // An exception, such as Count() on a null sequence, ends the loop and returns the
            // count reached so far.
            ErrLog.Log(ex);
        }

        return ret;
    }
}
