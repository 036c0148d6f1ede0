// Stand-in for Microsoft.Maui.Platform.ContextExtensions (.NET MAUI, Android): hiding the soft keyboard is recorded.
namespace Microsoft.Maui.Platform;

public static class ContextExtensions
{
    public static void HideKeyboard(this global::Android.Content.Context self, global::Android.Views.View view)
    {
        if (self is global::Android.App.Activity activity && ReferenceEquals(activity.CurrentFocus, view))
            activity.CurrentFocus = null;
        Microsoft.Maui.Devices.DeviceRecorder.Record("Keyboard.Hide");
    }
}
