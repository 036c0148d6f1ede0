/*
 * Maps a saved login domain name to a SQLite table named after the class; a row can be built
 * empty, from a name, or from an existing ID and name.
 */
using Jetty_Mobile.DeviceDB.DBEntities;
using SQLite;

namespace Jetty_Mobile.DeviceDB.DBAdmin.Entities;

[Table(nameof(LoginDomain))]
public class LoginDomain : BaseDBEntity
{
    #region Constructor
    public LoginDomain()
    { }

    public LoginDomain(
        string domainName)
    {
        DomainName = domainName;
    }

    public LoginDomain(
        int id,
        string domainName)
    {
        ID = id;
        DomainName = domainName;
    }
    #endregion Constructor

    #region Share Data
    public string DomainName { get; set; } = string.Empty;
    #endregion Share Data
}
