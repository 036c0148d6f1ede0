// Stand-in for Microsoft.Maui.Controls.Binding / BindingBase / IValueConverter / BindableObjectExtensions (.NET MAUI): reflection bindings over dotted paths with INotifyPropertyChanged.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Microsoft.Maui.Controls;

public interface IValueConverter
{
    object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
}

public abstract class BindingBase
{
    public BindingMode Mode { get; set; }
    public string StringFormat { get; set; }
    public object FallbackValue { get; set; }
    public object TargetNullValue { get; set; }
}

public sealed class Binding : BindingBase
{
    public const string SelfPath = ".";
    public static readonly object DoNothing = new();

    public Binding() { }

    public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
        string stringFormat = null, object source = null)
    {
        Path = path;
        Mode = mode;
        Converter = converter;
        ConverterParameter = converterParameter;
        StringFormat = stringFormat;
        Source = source;
    }

    public string Path { get; set; }
    public object Source { get; set; }
    public IValueConverter Converter { get; set; }
    public object ConverterParameter { get; set; }
    public string UpdateSourceEventName { get; set; }
}

public static class BindableObjectExtensions
{
    public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
        IValueConverter converter = null, string stringFormat = null) =>
        self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
}

/// <summary>One applied binding: source path -> target property (and back for TwoWay/OneWayToSource).</summary>
internal sealed class BindingExpression
{
    readonly BindableObject _target;
    readonly BindableProperty _property;
    readonly Binding _binding;
    readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _subscriptions = new();
    object _leafOwner;
    PropertyInfo _leafProperty;
    bool _busy;
    bool _applied;

    public BindingExpression(BindableObject target, BindableProperty property, BindingBase binding)
    {
        _target = target;
        _property = property;
        // Any binding other than Binding throws here, unlike MAUI, which also applies other kinds
        // of binding such as MultiBinding.
        _binding = binding as Binding ?? throw new NotSupportedException($"{binding.GetType().Name} is not supported by the stand-in.");
    }

    public BindingBase Binding => _binding;
    public bool HasOwnSource => _binding.Source != null;
    public BindingMode Mode => _binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : _binding.Mode;

    object ResolveSource()
    {
        if (_binding.Source != null) return _binding.Source;
        return _property == BindableObject.BindingContextProperty ? _target.InheritedContext : _target.BindingContext;
    }

    static string[] Parts(string path) =>
        string.IsNullOrWhiteSpace(path) || path.Trim() == "." ? Array.Empty<string>() : path.Trim().Split('.', StringSplitOptions.TrimEntries);

    public void Apply()
    {
        if (Mode == BindingMode.OneTime && _applied) return;
        Unsubscribe();
        var mode = Mode;
        var parts = Parts(_binding.Path);
        object current = ResolveSource();
        bool resolved = current != null;
        _leafOwner = null;
        _leafProperty = null;
        for (int i = 0; i < parts.Length && current != null; i++)
        {
            if (mode != BindingMode.OneTime && current is INotifyPropertyChanged npc)
            {
                string name = parts[i];
                PropertyChangedEventHandler h = (_, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) Apply();
                };
                npc.PropertyChanged += h;
                _subscriptions.Add((npc, h));
            }
            var prop = FindProperty(current.GetType(), parts[i]);
            if (prop == null) { resolved = false; current = null; break; }
            if (i == parts.Length - 1) { _leafOwner = current; _leafProperty = prop; }
            try { current = prop.GetValue(current); }
            catch (TargetInvocationException) { current = null; resolved = false; }
            if (current == null && i < parts.Length - 1) resolved = false;
        }
        _applied = true;
        if (mode == BindingMode.OneWayToSource) { OnTargetChanged(); return; }
        UpdateTarget(current, resolved);
    }

    void UpdateTarget(object value, bool resolved)
    {
        if (!resolved)
            value = _binding.FallbackValue ?? _property.DefaultValue;
        else
        {
            try
            {
                if (_binding.Converter != null)
                    value = _binding.Converter.Convert(value, _property.ReturnType, _binding.ConverterParameter, CultureInfo.CurrentUICulture);
                if (value == Controls.Binding.DoNothing) return;
                if (value == BindableProperty.UnsetValue) value = _binding.FallbackValue ?? _property.DefaultValue;
                if (_binding.StringFormat != null && value != null) value = string.Format(CultureInfo.CurrentCulture, _binding.StringFormat, value);
                if (value == null && _binding.TargetNullValue != null) value = _binding.TargetNullValue;
                value = Internals.ValueConverter.Convert(value, _property.ReturnType);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"Binding: cannot convert for {_property.PropertyName}: {ex.Message}");
                value = _binding.FallbackValue ?? _property.DefaultValue;
            }
        }
        _busy = true;
        try { _target.SetValueCore(_property, value, BindableObject.SetFlags.FromBinding); }
        finally { _busy = false; }
    }

    public void OnTargetChanged()
    {
        if (_busy || Mode is not (BindingMode.TwoWay or BindingMode.OneWayToSource)) return;
        if (_leafOwner == null || _leafProperty == null || !_leafProperty.CanWrite) return;
        object value = _target.GetValue(_property);
        if (_binding.Converter != null)
            value = _binding.Converter.ConvertBack(value, _leafProperty.PropertyType, _binding.ConverterParameter, CultureInfo.CurrentUICulture);
        if (value == Controls.Binding.DoNothing || value == BindableProperty.UnsetValue) return;
        try { value = Internals.ValueConverter.Convert(value, _leafProperty.PropertyType); }
        catch (Exception) { return; }
        if (Equals(_leafProperty.GetValue(_leafOwner), value)) return;
        _busy = true;
        try { _leafProperty.SetValue(_leafOwner, value); }
        finally { _busy = false; }
    }

    public void Unapply() { Unsubscribe(); _applied = false; }

    void Unsubscribe()
    {
        foreach (var (s, h) in _subscriptions) s.PropertyChanged -= h;
        _subscriptions.Clear();
    }

    static readonly Dictionary<(Type, string), PropertyInfo> _cache = new();

    internal static PropertyInfo FindProperty(Type type, string name)
    {
        lock (_cache)
        {
            if (_cache.TryGetValue((type, name), out var p)) return p;
            p = null;
            for (var t = type; t != null && p == null; t = t.BaseType)
                p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (p == null)
                p = type.GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(x => x != null);
            // Indexed properties are never matched, so a segment naming one leaves the binding
            // unresolved.
            if (p != null && p.GetIndexParameters().Length > 0) p = null;
            return _cache[(type, name)] = p;
        }
    }
}
