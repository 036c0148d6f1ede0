/*
 * Gives the login domain table a list query that orders rows by DomainName by default, and adds
 * nothing else to BaseDBTable.
 */
using Jetty_Mobile.DeviceDB.DBAdmin.Entities;
using Jetty_Mobile.DeviceDB.DBTables;

namespace Jetty_Mobile.DeviceDB.DBAdmin.Tables;

public class LoginDomainTable : BaseDBTable<LoginDomain>
{
    #region Constructor
    #endregion Constructor

    #region Public Methods
    
    public override IEnumerable<LoginDomain> GetList(string orderByClause = "DomainName")
    {
        return base.GetList(orderByClause);
    }
    #endregion Public Methods
}
