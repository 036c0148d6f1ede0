/*
 * Upload notification kinds: process complete or failed, with Invalid at zero.
 */
namespace Jetty_Mobile.Helpers.Enums.DeviceDB;

public enum DBUploadNotificationType
{
    Invalid = 0,
    ProcessComplete = 1,
    ProcessFailed = 2,
}
