/*
 * Stores a per-user settings row in SQLite, keeping the user id as text and the auto-save flag as
 * an integer, with ignored typed properties converting them on each access.
 */
using System;
using Jetty_Mobile.DeviceDB.DBEntities;
using SQLite;

namespace Jetty_Mobile.DeviceDB.DBAdmin.Entities;

[Table(nameof(UserSetting))]
public class UserSetting : BaseDBEntity
{
    #region Constructor

    #endregion Constructor

    #region Custom Properties

    [Ignore] public int UserID
    {
        // Parses on every read, so a stored value that is not an integer makes this getter throw.
        get => int.Parse(UserIDString);
        set => UserIDString = value.ToString();
    }

    public string UserIDString { get; set; } = "0";
    
    [Ignore] public bool AutoSave
    {
        // Only a stored 1 reads as true; 0 or any other number reads as false.
        get => AutoSaveInt == 1;
        set => AutoSaveInt = value ? 1 : 0;
    }
    public int AutoSaveInt { get; set; } = 0;

    #endregion Custom Properties
}
