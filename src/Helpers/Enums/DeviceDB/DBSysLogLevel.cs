namespace Jetty_Mobile.Helpers.Enums.DeviceDB;

public enum DBSysLogLevel
{
    /// <summary>
    /// Not Assigned.
    /// </summary>
    Invalid = 0,

    /// <summary>
    /// Level 100, Logging that contain the most detail including possibly debugging information, etc.
    /// </summary>
    Diagnostic = 100,

    /// <summary>
    /// Level 200, For those logs that contain general informabion messages.
    /// </summary>
    Information = 200,

    /// <summary>
    /// Level 300, For non-error messages that may about a condition worth checking.
    /// </summary>
    Warning = 300,

    /// <summary>
    /// Level 400, For those logs containing error condition messages.
    /// </summary>
    Error = 400,

    /// <summary>
    /// Level 500, For the highest level of serverity and logging contain catastrofic codnition messages.
    /// </summary>
    Failure = 500
}
