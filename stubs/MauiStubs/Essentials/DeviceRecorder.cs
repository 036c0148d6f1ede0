// Stand-in only (no MAUI counterpart): records what the app asked of the device features (Browser, Share, Email, Sms...).
namespace Microsoft.Maui.Devices;

public static class DeviceRecorder
{
    private static readonly List<string> _actions = new();

    // One line per action, e.g. "Browser.Open https://example.com/".
    public static event Action<string> Recorded;

    public static IReadOnlyList<string> Actions { get { lock (_actions) return _actions.ToList(); } }

    public static string Last { get { lock (_actions) return _actions.Count > 0 ? _actions[^1] : null; } }

    public static void Record(string description)
    {
        lock (_actions)
            _actions.Add(description);
        Recorded?.Invoke(description);
    }

    public static void Clear()
    {
        lock (_actions)
            _actions.Clear();
    }
}
