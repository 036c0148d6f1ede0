// Stand-in for the Android.App types the app uses (.NET for Android): Activity, Application, their attributes, AlertDialog.
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App;

public class Activity : ContextWrapper
{
    private readonly Android.Views.Window _window = new();

    public Android.Views.View CurrentFocus { get; set; }
    public Android.Views.Window Window => _window;
    public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

    // stand-in: the theme resource given to SetTheme
    public int ThemeResourceId { get; private set; }

    public virtual void SetTheme(int resid) => ThemeResourceId = resid;

    protected virtual void OnCreate(Bundle savedInstanceState) { }
}

public class Application : ContextWrapper
{
    public Application() { Context ??= this; }
    protected Application(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

    public static Context Context { get; private set; }

    public virtual void OnCreate() { }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ActivityAttribute : Attribute
{
    public string Label { get; set; }
    public string Icon { get; set; }
    public string Theme { get; set; }
    public bool MainLauncher { get; set; }
    public ConfigChanges ConfigurationChanges { get; set; }
    public ScreenOrientation ScreenOrientation { get; set; }
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
public sealed class ApplicationAttribute : Attribute
{
    public string Label { get; set; }
    public string Icon { get; set; }
    public string Theme { get; set; }
}

public class Dialog
{
    public virtual void Show() { }
}

public class AlertDialog : Dialog
{
    public string Title { get; private set; }
    public string Message { get; private set; }

    /// <summary>
    /// Writes the title and message to DeviceRecorder and shows nothing on screen, unlike Android,
    /// where Show puts the dialog in a window; the button texts are not part of the record.
    /// </summary>
    public override void Show() => Microsoft.Maui.Devices.DeviceRecorder.Record($"AlertDialog.Show \"{Title}\" {Message}");

    public class Builder
    {
        private readonly AlertDialog _dialog = new();
        private EventHandler<DialogClickEventArgs> _positive;
        private EventHandler<DialogClickEventArgs> _negative;

        public Builder(Context context) { }

        public Builder SetTitle(string title) { _dialog.Title = title; return this; }
        public Builder SetMessage(string message) { _dialog.Message = message; return this; }
        /// <summary>
        /// The button text is dropped and the handler is only kept in a field that nothing here
        /// calls, so no click ever reaches it, unlike Android, where the button shows this text and
        /// a tap runs the handler.
        /// </summary>
        public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _positive = handler; return this; }
        public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _negative = handler; return this; }
        public AlertDialog Create() => _dialog;

        public AlertDialog Show()
        {
            _dialog.Show();
            return _dialog;
        }
    }
}
