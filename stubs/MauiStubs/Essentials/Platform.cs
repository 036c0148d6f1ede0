// Stand-in for Microsoft.Maui.ApplicationModel.Platform (.NET MAUI Essentials, Android build): the current activity.
namespace Microsoft.Maui.ApplicationModel;

public static class Platform
{
    // Android-only member of the real class; set by MauiAppCompatActivity.OnCreate.
    public static global::Android.App.Activity CurrentActivity { get; set; }
}
