/*
 * Event data carrying a result, a message and an ID; the result is Unknown until it is set.
 */
namespace Jetty_Mobile.Helpers.Events;

public enum JettyEventResults
{
    Unknown = 0,
    Successful = 1,
    Canceled = 2,
    Failed = 3,
}

public class JettyEventArgs : EventArgs
{
    public JettyEventResults EventResults { get; set; } = JettyEventResults.Unknown;
    public string Message { get; set; }
    public int Id { get; set; }
}
