/*
 * Device database action types; only Invalid, value zero, is defined.
 */
namespace Jetty_Mobile.Helpers.Enums.DeviceDB;

public enum DBActionType
{
    Invalid = 0,
}
