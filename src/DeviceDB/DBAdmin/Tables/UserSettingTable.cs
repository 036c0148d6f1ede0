/*
 * Reads and writes each user's AutoSave flag through Get, which finds the setting row whose
 * UserIDString equals the user ID as text. When no row exists, Get creates and saves one with
 * AutoSave off. GetAutoSave and SetAutoSave both call Get and catch every exception, logging it to
 * ErrLog and SystemLog.
 */
using System.Linq;
using Jetty_Mobile.DeviceDB.DBAdmin.Entities;
using Jetty_Mobile.DeviceDB.DBTables;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.ErrorLog;

namespace Jetty_Mobile.DeviceDB.DBAdmin.Tables;

public class UserSettingTable : BaseDBTable<UserSetting>
{
    #region Constructor
    #endregion Constructor

    #region Public Methods
    public bool GetAutoSave(
        int userID)
    {
        var autoSave = false;

        try
        {
            var setting = Get(userID);
            // If Get failed it returned null, so this line throws and the catch returns false.
            autoSave = setting.AutoSave;
        }
        catch (Exception ex)
        {
            autoSave = false;
            ErrLog.Log(ex);
            SystemLog.LogError(ex.HResult, $"UserSettings.GetAutoSave: {userID}{ex.Message}", nameof(GetAutoSave));
        }

        return autoSave;
    }

    public void SetAutoSave(
        int userID,
        bool value)
    {
        try
        {
            var setting = Get(userID);
            // A missing row is first created by Get, then saved again here with the new value.
            setting.AutoSave = value;
            Save(setting);
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
            SystemLog.LogError(ex.HResult, $"UserSettings.SetAutoSave: {userID} {value}{ex.Message}", nameof(SetAutoSave));
        }
    }

    public UserSetting Get(
        int userID)
    {
        try
        {
            // The result goes into the shared _dbItem field, which every call overwrites, and is
            // set to null on failure.
            _dbItem = _db.GetItems<UserSetting>().Where(x => x.UserIDString == userID.ToString()).FirstOrDefault();

            if (_dbItem == null)
            {
                _dbItem = new UserSetting
                {
                    UserID = userID,
                    AutoSave = false,
                };

                Save(_dbItem);
            }
        }
        catch (Exception ex)
        {
            _dbItem = null;
            ErrLog.Log(ex);
            SystemLog.LogError(ex.HResult, "UserSettings.Get:" + ex.Message,
                nameof(Get));
        }

        return _dbItem;
    }

    #endregion Public Methods
}
