/*
 * Supplies localized text to XAML by looking up the key in Text among the AppStrings resources of
 * this assembly, falling back to the key itself when no entry exists.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Jetty_Mobile.Resources.Localization;

[Microsoft.Maui.Controls.Xaml.AcceptEmptyServiceProvider]
[Microsoft.Maui.Controls.ContentProperty(nameof(Text))]
public class TranslateExtension : Microsoft.Maui.Controls.Xaml.IMarkupExtension
{
    /// <summary>
    /// Left null except on iOS and Android, where it holds the UI culture read when the extension
    /// is constructed.
    /// </summary>
    readonly CultureInfo ci;

    public string Text { get; set; }
    private string ResourceId = "Jetty_Mobile.Resources.Localization.AppStrings";

    public TranslateExtension()
    {
        if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS || Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
        {
            ci = CultureInfo.CurrentUICulture;  
        }
    }

    public object ProvideValue(IServiceProvider serviceProvider)
    {
        string val = string.Empty;
        // A null key gives an empty string.
        if (Text != null)
        {
            ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            val = resmgr.GetString(Text, ci);

            if (val == null)
            {
                // A missing entry shows the key itself, so a Text of "Greeting" with no matching
                // resource displays "Greeting".
                val = Text;
            }
        }

        return val;

    }
}
