// Stand-in for Microsoft.Maui.Controls.ResourceDictionary / Style / Setter / VisualStateManager / ContentPropertyAttribute / QueryPropertyAttribute (.NET MAUI): resources and styles as plain data; setting Style applies its setters.
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.Maui.Controls;

[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public sealed class ContentPropertyAttribute : Attribute
{
    public ContentPropertyAttribute(string name) { Name = name; }
    public string Name { get; }
}

public class ResourceDictionary : IDictionary<string, object>
{
    readonly Dictionary<string, object> _inner = new();
    readonly List<ResourceDictionary> _merged = new();

    public ICollection<ResourceDictionary> MergedDictionaries => _merged;
    /// <summary>
    /// Only stored in this stub; in MAUI setting Source loads the XAML resource dictionary it
    /// points to into this one.
    /// </summary>
    public Uri Source { get; set; }

    public object this[string key]
    {
        get => TryGetValue(key, out var v) ? v : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
        set => _inner[key] = value;
    }

    public ICollection<string> Keys => _inner.Keys;
    public ICollection<object> Values => _inner.Values;
    public int Count => _inner.Count;
    public bool IsReadOnly => false;

    public void Add(string key, object value) => _inner.Add(key, value);
    public void Add(Style style) => _inner[style.TargetType.FullName] = style;
    public void Add(ResourceDictionary mergedResourceDictionary) => _merged.Add(mergedResourceDictionary);
    public void Add(KeyValuePair<string, object> item) => _inner.Add(item.Key, item.Value);
    public void Clear() => _inner.Clear();
    public bool Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_inner).Contains(item);
    public bool ContainsKey(string key) => _inner.ContainsKey(key);
    public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)_inner).CopyTo(array, arrayIndex);
    public bool Remove(string key) => _inner.Remove(key);
    public bool Remove(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_inner).Remove(item);

    public bool TryGetValue(string key, [MaybeNullWhen(false)] out object value)
    {
        if (_inner.TryGetValue(key, out value)) return true;
        for (int i = _merged.Count - 1; i >= 0; i--)
            if (_merged[i].TryGetValue(key, out value)) return true;
        value = null;
        return false;
    }

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _inner.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

[ContentProperty(nameof(Setters))]
public sealed class Style
{
    readonly List<Setter> _setters = new();

    public Style() { }
    public Style(Type targetType) { TargetType = targetType; }

    public Type TargetType { get; set; }
    public IList<Setter> Setters => _setters;
    public Style BasedOn { get; set; }
    public bool ApplyToDerivedTypes { get; set; }
    public bool CanCascade { get; set; }
    public string Class { get; set; }
    /// <summary>
    /// Stored only: BasedOn is never resolved from this key, while MAUI looks the key up as a
    /// dynamic resource and uses it as the base style.
    /// </summary>
    public string BaseResourceKey { get; set; }

    internal void ApplyTo(BindableObject target)
    {
        // No TargetType check is made before the setters run; MAUI throws
        // InvalidOperationException when a style's TargetType does not match the element it is
        // applied to.
        BasedOn?.ApplyTo(target);
        foreach (var s in _setters) s.ApplyTo(target, fromStyle: true);
    }

    internal void UnApply(BindableObject target)
    {
        foreach (var s in _setters) if (s.Property != null) target.ClearStyleValue(s.Property);
        BasedOn?.UnApply(target);
    }
}

[ContentProperty(nameof(Value))]
public sealed class Setter
{
    public BindableProperty Property { get; set; }
    public object Value { get; set; }
    public string TargetName { get; set; }

    internal void ApplyTo(BindableObject target, bool fromStyle)
    {
        if (Property == null) return;
        if (TargetName != null && target is Element e) target = e.FindByName(TargetName) as BindableObject ?? target;
        if (Value is BindingBase b) { target.SetBinding(Property, b); return; }
        if (fromStyle) target.ApplyStyleValue(Property, Value);
        else target.SetValue(Property, Value);
    }

    internal void UnApply(BindableObject target)
    {
        if (Property == null) return;
        if (TargetName != null && target is Element e) target = e.FindByName(TargetName) as BindableObject ?? target;
        target.ClearStyleValue(Property);
    }
}

[ContentProperty(nameof(Setters))]
public sealed class VisualState
{
    public string Name { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();
    public Type TargetType { get; set; }
}

[ContentProperty(nameof(States))]
public sealed class VisualStateGroup
{
    public string Name { get; set; }
    public IList<VisualState> States { get; } = new List<VisualState>();
    public VisualState CurrentState { get; internal set; }
    public Type TargetType { get; set; }
}

public class VisualStateGroupList : List<VisualStateGroup>
{
    public VisualStateGroupList() { }
    public VisualStateGroupList(bool isDefault) { }
}

public static class VisualStateManager
{
    public static class CommonStates
    {
        public const string Normal = "Normal";
        public const string Disabled = "Disabled";
        public const string Focused = "Focused";
        public const string Selected = "Selected";
        public const string PointerOver = "PointerOver";
    }

    public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(VisualStateGroupList), typeof(VisualElement), null);

    public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement visualElement) => (IList<VisualStateGroup>)visualElement.GetValue(VisualStateGroupsProperty);
    public static void SetVisualStateGroups(VisualElement visualElement, VisualStateGroupList value) => visualElement.SetValue(VisualStateGroupsProperty, value);

    public static bool GoToState(VisualElement visualElement, string name)
    {
        if (visualElement.GetValue(VisualStateGroupsProperty) is not VisualStateGroupList groups) return false;
        foreach (var g in groups)
        {
            var state = g.States.FirstOrDefault(s => s.Name == name);
            if (state == null) continue;
            if (g.CurrentState != null) foreach (var s in g.CurrentState.Setters) s.UnApply(visualElement);
            g.CurrentState = state;
            foreach (var s in state.Setters) s.ApplyTo(visualElement, fromStyle: true);
            return true;
        }
        return false;
    }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class QueryPropertyAttribute : Attribute
{
    public QueryPropertyAttribute(string name, string queryId) { Name = name; QueryId = queryId; }
    public string Name { get; }
    public string QueryId { get; }
}
