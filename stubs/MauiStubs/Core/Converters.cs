// Stand-in for the Microsoft.Maui core type converters (Thickness, CornerRadius, GridLength, Keyboard) (.NET MAUI): string -> value for the XAML loader.
using System.ComponentModel;
using System.Globalization;

namespace Microsoft.Maui.Converters;

public abstract class StringTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType == typeof(string);
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => FromString(((string)value ?? "").Trim());
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) => value?.ToString();
    protected abstract object FromString(string s);

    internal static double[] Numbers(string s) =>
        s.Split(',', StringSplitOptions.TrimEntries).Select(p => double.Parse(p, NumberStyles.Number, CultureInfo.InvariantCulture)).ToArray();
}

public class ThicknessTypeConverter : StringTypeConverter
{
    protected override object FromString(string s)
    {
        // Only comma-separated lists are read here. .NET MAUI's Thickness converter also accepts
        // space-separated values such as "10 5", but in this stub they make double.Parse throw a
        // FormatException.
        var n = Numbers(s);
        return n.Length switch
        {
            1 => new Thickness(n[0]),
            2 => new Thickness(n[0], n[1]),
            4 => new Thickness(n[0], n[1], n[2], n[3]),
            _ => throw new FormatException($"Cannot convert \"{s}\" into Thickness"),
        };
    }
}

public class CornerRadiusTypeConverter : StringTypeConverter
{
    protected override object FromString(string s)
    {
        var n = Numbers(s);
        return n.Length switch
        {
            1 => new CornerRadius(n[0]),
            4 => new CornerRadius(n[0], n[1], n[2], n[3]),
            _ => throw new FormatException($"Cannot convert \"{s}\" into CornerRadius"),
        };
    }
}

public class GridLengthTypeConverter : StringTypeConverter
{
    protected override object FromString(string s) => Parse(s);

    public static GridLength Parse(string s)
    {
        s = s.Trim();
        if (s.Equals("auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
        if (s == "*") return GridLength.Star;
        if (s.EndsWith('*')) return new GridLength(double.Parse(s[..^1], CultureInfo.InvariantCulture), GridUnitType.Star);
        return new GridLength(double.Parse(s, CultureInfo.InvariantCulture));
    }
}

public class KeyboardTypeConverter : StringTypeConverter
{
    protected override object FromString(string s)
    {
        if (s.StartsWith("Keyboard.")) s = s["Keyboard.".Length..];
        var p = typeof(Keyboard).GetProperty(s, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
        return p?.GetValue(null) ?? throw new FormatException($"Cannot convert \"{s}\" into Keyboard");
    }
}
