/*
 * Row edit states: Synced, New, Edit and Delete, with Invalid at zero.
 */
namespace Jetty_Mobile.Helpers.Enums.DeviceDB;
public enum DBEditStatus
{
    Invalid = 0,
    Synced = 1,
    New = 2,
    Edit = 3,
    Delete = 4
};
