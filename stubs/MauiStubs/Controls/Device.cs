// Stand-in for Microsoft.Maui.Controls.OnIdiom<T> / Device (.NET MAUI): values picked for an Android phone (OnPlatform<T>/On live in Xaml/).
using System.ComponentModel;
using System.Globalization;

namespace Microsoft.Maui.Controls;

public static class Device
{
    public const string iOS = "iOS";
    public const string Android = "Android";
    public const string WinUI = "WinUI";
    public const string MacCatalyst = "MacCatalyst";
    public const string Tizen = "Tizen";

    // stand-in: the platform OnPlatform picks (this stand-in plays an Android phone)
    public static string RuntimePlatform { get; set; } = Android;
    /// <summary>
    /// Fixed to Phone and settable here, whereas MAUI has no public setter and reports the running
    /// device's idiom.
    /// </summary>
    public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;

    public static void BeginInvokeOnMainThread(Action action) => Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(action);
}

public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }

public class OnIdiom<T>
{
    bool _hasDefault;
    T _default;

    public T Phone { get; set; }
    public T Tablet { get; set; }
    /// <summary>
    /// GetValue never reads Desktop, TV or Watch here, whereas MAUI returns each one for its idiom
    /// when it is set.
    /// </summary>
    public T Desktop { get; set; }
    public T TV { get; set; }
    public T Watch { get; set; }
    public T Default { get => _default; set { _hasDefault = true; _default = value; } }

    // stand-in: the value for Device.Idiom (or Default)
    public T GetValue() => Device.Idiom switch
    {
        TargetIdiom.Phone when !Equals(Phone, default(T)) || !_hasDefault => Phone,
        TargetIdiom.Tablet when !Equals(Tablet, default(T)) || !_hasDefault => Tablet,
        _ => _default,
    };

    public static implicit operator T(OnIdiom<T> onIdiom) => onIdiom.GetValue();
}

public class ListStringTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
        ((string)value ?? "").Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).ToList();
}
