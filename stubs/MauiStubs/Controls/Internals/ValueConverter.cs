// Stand-in for the value conversion that .NET MAUI does when a binding or the XAML loader assigns a value: null, assignable, enums, primitives, TypeConverters, implicit operators, ToString.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Microsoft.Maui.Controls.Internals;

public static class ValueConverter
{
    public static object Convert(object value, Type targetType)
    {
        if (targetType == null || targetType == typeof(object)) return value;
        if (value == null)
            return targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null ? Activator.CreateInstance(targetType) : null;
        if (targetType.IsInstanceOfType(value)) return value;
        var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
        if (type.IsInstanceOfType(value)) return value;

        if (type == typeof(string))
            return value is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : value.ToString();

        if (value is string s)
        {
            if (type.IsEnum) return ParseEnum(type, s);
            var tc = TypeDescriptor.GetConverter(type);
            if (tc != null && tc.GetType() != typeof(TypeConverter) && tc.CanConvertFrom(typeof(string)) && !(type.IsPrimitive || type == typeof(decimal)))
                return tc.ConvertFromInvariantString(s);
            if (type == typeof(bool)) return bool.Parse(s.Trim());
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(s.Trim(), type, CultureInfo.InvariantCulture);
            if (type == typeof(Type)) return Type.GetType(s, true);
            if (type == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(DateTime)) return DateTime.Parse(s, CultureInfo.InvariantCulture);
        }

        var op = FindImplicit(type, value.GetType());
        if (op != null) return op.Invoke(null, new[] { value });

        if (type.IsEnum && value is IConvertible) return Enum.ToObject(type, value);
        if ((type.IsPrimitive || type == typeof(decimal)) && value is IConvertible)
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

        // double -> GridLength etc. through a primitive step (e.g. int -> double -> GridLength)
        if (value is IConvertible && value is not string)
        {
            var dop = FindImplicit(type, typeof(double));
            if (dop != null) return dop.Invoke(null, new object[] { System.Convert.ToDouble(value, CultureInfo.InvariantCulture) });
        }

        var from = TypeDescriptor.GetConverter(value.GetType());
        if (from != null && from.CanConvertTo(type)) return from.ConvertTo(null, CultureInfo.InvariantCulture, value, type);
        var to = TypeDescriptor.GetConverter(type);
        if (to != null && to.CanConvertFrom(value.GetType())) return to.ConvertFrom(null, CultureInfo.InvariantCulture, value);

        throw new InvalidCastException($"Cannot convert {value.GetType()} to {targetType}");
    }

    static object ParseEnum(Type type, string s)
    {
        s = s.Trim();
        if (s.StartsWith(type.Name + ".")) s = s[(type.Name.Length + 1)..];
        return Enum.Parse(type, s.Replace('|', ','), ignoreCase: true);
    }

    static MethodInfo FindImplicit(Type target, Type source)
    {
        foreach (var t in new[] { target, source })
            foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name != "op_Implicit" || !target.IsAssignableFrom(m.ReturnType)) continue;
                var p = m.GetParameters();
                if (p.Length == 1 && p[0].ParameterType.IsAssignableFrom(source)) return m;
            }
        return null;
    }
}
