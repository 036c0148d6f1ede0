namespace Jetty_Mobile.Helpers.Events;

public enum JettyEventResults
{
    Unknown = 0,
    Successful = 1,
    Canceled = 2,
    Failed = 3,
}
