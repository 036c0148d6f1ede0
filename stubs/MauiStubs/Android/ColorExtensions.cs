// Stand-in for Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions (.NET MAUI, Android): Maui colour -> Android colour.
namespace Microsoft.Maui.Controls.Compatibility.Platform.Android;

public static class ColorExtensions
{
    public static global::Android.Graphics.Color ToAndroid(this Microsoft.Maui.Graphics.Color self)
    {
        self ??= Microsoft.Maui.Graphics.Colors.Transparent;
        self.ToRgba(out var r, out var g, out var b, out var a);
        return new global::Android.Graphics.Color(r, g, b, a);
    }
}
