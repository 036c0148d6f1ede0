// Stand-in for the Microsoft.Maui.Controls type converters for Row/ColumnDefinitionCollection, LayoutOptions and AbsoluteLayout bounds (.NET MAUI): string -> value for the XAML loader.
using System.ComponentModel;
using System.Globalization;
using Microsoft.Maui.Converters;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

public class RowDefinitionCollectionTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
        new RowDefinitionCollection(((string)value).Split(',').Select(s => new RowDefinition(GridLengthTypeConverter.Parse(s))).ToArray());
}

public class ColumnDefinitionCollectionTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
        new ColumnDefinitionCollection(((string)value).Split(',').Select(s => new ColumnDefinition(GridLengthTypeConverter.Parse(s))).ToArray());
}

public class LayoutOptionsConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        var s = ((string)value ?? "").Trim();
        if (s.StartsWith("LayoutOptions.")) s = s["LayoutOptions.".Length..];
        var f = typeof(LayoutOptions).GetField(s, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
        return f?.GetValue(null) ?? throw new FormatException($"Cannot convert \"{s}\" into LayoutOptions");
    }
}

/// <summary>AbsoluteLayout.LayoutBounds: "x, y[, width, height]" where width/height may be "AutoSize".</summary>
public class BoundsTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        var parts = ((string)value ?? "").Split(',', StringSplitOptions.TrimEntries);
        double Num(string p) => p.Equals("AutoSize", StringComparison.OrdinalIgnoreCase) ? AbsoluteLayout.AutoSize : double.Parse(p, NumberStyles.Number, CultureInfo.InvariantCulture);
        return parts.Length switch
        {
            2 => new Rect(Num(parts[0]), Num(parts[1]), AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize),
            4 => new Rect(Num(parts[0]), Num(parts[1]), Num(parts[2]), Num(parts[3])),
            _ => throw new FormatException($"Cannot convert \"{value}\" into Rect"),
        };
    }
}
