/*
 * Generic base for a local SQLite table of entity type TDBItem. The constructor reads the table
 * name through the entity's Table attribute. Each operation forwards to the shared App.DB
 * connection, catches any exception and logs it with ErrLog. Instead of throwing, it returns a
 * marker value: 0 for Delete, -1 for Save and RowCount, default for GetByID and an empty list for
 * list reads. GetItemList and GetList keep their result in _dbItemList, so the instance holds the
 * last list it read.
 */
using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.DeviceDB.DBServices;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Extensions;

using SQLite;

namespace Jetty_Mobile.DeviceDB.DBTables;

public class BaseDBTable<TDBItem>
where TDBItem : BaseDBEntity, new()
{
    #region Constructors

    public BaseDBTable()
    {
        // Property initializers run before the constructor body, so _dbItem is already a blank
        // TDBItem whose attribute can be read here.
        _tableName = _dbItem.GetAttributeValue<string, TableAttribute>();
    }

    #endregion Constructors




    #region Properties

    #region _tableName

    protected string _tableName { get; set; }

    #endregion _tableName

    #region TableName

    public string TableName => _tableName;

    #endregion TableName

    #region LocalDB

    /// <summary>
    /// Read on every access, so each call uses whatever App.DB holds at that moment.
    /// </summary>
    protected LocalDB _db => App.DB;

    #endregion LocalDB

    #region _dbItem

    protected virtual TDBItem _dbItem { get; set; } = new();

    #endregion _dbItem

    #region _dbItemList

    protected virtual IEnumerable<TDBItem> _dbItemList { get; set; } = new List<TDBItem>();

    #endregion _dbItemList

    #region _columnList

    protected string _columnList { get; set; } = "*";

    #endregion _columnList

    #endregion Properties


    #region Public Functions

    #region Delete

    public virtual int Delete(TDBItem item)
    {
        int ret = 0;

        try
        {
            // Deletes by the item's ID only; its other fields are ignored. Callers get 0 when the
            // call throws.
            ret = _db.Delete<TDBItem>(item.ID);
        }
        catch (Exception ex)
        {
            ret = 0;
            ErrLog.Log(ex);
        }

        return ret;
    }

    #endregion Delete

    #region Save

    public virtual int Save(TDBItem item)
    {
        int ret = -1;

        try
        {
            // The -1 marker matters to callers such as ApproverTable.SaveDownloadedItems, which
            // counts only results other than -1.
            ret = _db.SaveItem<TDBItem>(item);
        }
        catch (Exception ex)
        {
            ret = -1;
            ErrLog.Log(ex);
        }

        return ret;
    }

    #endregion Save




    #region GetByID

    public virtual TDBItem GetByID(int id)
    {
        try
        {
            return _db.Get<TDBItem>(id);
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
            // TDBItem is constrained to a class, so default here is null. Callers must check for
            // null when the lookup throws.
            return default;
        }
    }

    #endregion GetByID

    #region GetItemList

    public IEnumerable<TDBItem> GetItemList()
    {
        // The list is reset before the query, so a failed read returns an empty list rather than
        // the previous one.
        _dbItemList = new List<TDBItem>();

        try
        {
            _dbItemList = _db.GetItems<TDBItem>();
        }
        catch (Exception ex)
        {
            _dbItemList = new List<TDBItem>();
            ErrLog.Log(ex);
        }

        return _dbItemList;
    }

    #endregion GetItemList

    #region GetList

    public virtual IEnumerable<TDBItem> GetList(string orderByClause = "")
    {
        _dbItemList = new List<TDBItem>();

        try
        {
            // An empty clause selects with no ordering. Otherwise the text is appended after ORDER
            // BY as given: "Name DESC" yields SELECT * FROM table ORDER BY Name DESC. A null
            // clause throws inside the try, is logged and yields an empty list.
            if (orderByClause.Equals(""))
            {
                object[] sqlParams = Array.Empty<object>();
                string sqlCmd = "SELECT * FROM " + _tableName;
                _dbItemList = _db.Query<TDBItem>(sqlCmd, sqlParams);
            }
            else
            {
                object[] sqlParams = Array.Empty<object>();
                string sqlCmd = "SELECT * FROM " + _tableName + " ORDER BY " + orderByClause;
                _dbItemList = _db.Query<TDBItem>(sqlCmd, sqlParams);
            }
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }

        return _dbItemList;
    }

    #endregion GetList

    #region RowCount

    public virtual long RowCount()
    {
        // A result of -1 means the count could not be read, which keeps it distinct from a real
        // count of 0.
        long ret = -1;

        try
        {
            object[] sqlParams = Array.Empty<object>();
            string sqlCmd = "SELECT COUNT(ID) FROM " + _tableName;

            IEnumerable<long> rows = _db.Query<long>(sqlCmd, sqlParams);

            if (rows.Count() > 0)
            {
                ret = rows.FirstOrDefault();
            }
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }

        return ret;
    }

    #endregion RowCount




    #region ClearTableContents

    public virtual void ClearTableContents()
    {
        try
        {
            // Any failure is only logged; the caller gets no signal that the table was not reset.
            _db.ResetDBTable<TDBItem>();
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }
    }

    #endregion ClearTableContents

    #endregion Public Functions
}
