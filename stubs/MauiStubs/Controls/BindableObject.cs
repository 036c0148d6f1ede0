// Stand-in for Microsoft.Maui.Controls.BindableObject (.NET MAUI): a plain value store with change notifications, bindings and an inherited BindingContext.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Controls;

public abstract class BindableObject : INotifyPropertyChanged
{
    sealed class Slot
    {
        public object Value;
        public bool IsSet;
        public bool FromStyle;
        public bool DefaultCreated;
        public BindingExpression Binding;
    }

    [Flags]
    internal enum SetFlags { None = 0, FromBinding = 1, FromStyle = 2, Inherited = 4, KeepBindings = 8 }

    public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject),
        propertyChanged: (b, _, _) => b.BindingContextChangedCore());

    readonly Dictionary<BindableProperty, Slot> _slots = new();
    bool _contextInherited = true;
    internal object InheritedContext { get; private set; }

    public event PropertyChangedEventHandler PropertyChanged;
    public event PropertyChangingEventHandler PropertyChanging;
    public event EventHandler BindingContextChanged;

    public object BindingContext
    {
        get => GetValue(BindingContextProperty);
        set => SetValue(BindingContextProperty, value);
    }

    public IDispatcher Dispatcher => Microsoft.Maui.Dispatching.Dispatcher.GetForCurrentThread();

    public object GetValue(BindableProperty property)
    {
        if (property == null) throw new ArgumentNullException(nameof(property));
        if (_slots.TryGetValue(property, out var slot) && (slot.IsSet || slot.DefaultCreated)) return slot.Value;
        if (property.DefaultValueCreator != null)
        {
            slot ??= _slots[property] = new Slot();
            slot.Value = property.DefaultValueCreator(this);
            slot.DefaultCreated = true;
            return slot.Value;
        }
        return property.DefaultValue;
    }

    public void SetValue(BindableProperty property, object value)
    {
        if (property == null) throw new ArgumentNullException(nameof(property));
        if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
        SetValueCore(property, value, SetFlags.None);
    }

    public void SetValue(BindablePropertyKey propertyKey, object value) => SetValueCore(propertyKey.BindableProperty, value, SetFlags.None);

    internal void SetValueCore(BindableProperty property, object value, SetFlags flags)
    {
        _slots.TryGetValue(property, out var slot);
        if ((flags & SetFlags.FromStyle) != 0 && slot != null && slot.IsSet && !slot.FromStyle) return;
        if ((flags & (SetFlags.FromBinding | SetFlags.FromStyle | SetFlags.KeepBindings | SetFlags.Inherited)) == 0
            && slot?.Binding != null && slot.Binding.Mode is BindingMode.OneWay or BindingMode.OneTime)
            RemoveBinding(property);

        // A null for a non-nullable value type becomes the property's default here, where MAUI
        // logs a warning and leaves the stored value unchanged.
        if (value == null && property.ReturnType.IsValueType && Nullable.GetUnderlyingType(property.ReturnType) == null)
            value = property.DefaultValue;
        else if (value != null && !property.ReturnType.IsInstanceOfType(value))
        {
            // A value that cannot be converted throws ArgumentException here; MAUI instead logs a
            // conversion warning and returns without setting anything, so app code that passes a
            // wrong type fails loudly only in this stub.
            try { value = Internals.ValueConverter.Convert(value, property.ReturnType); }
            catch (Exception ex) { throw new ArgumentException($"Value of type {value.GetType()} is not assignable to {property.PropertyName} ({property.ReturnType}).", nameof(value), ex); }
        }
        if (property.CoerceValue != null) value = property.CoerceValue(this, value);
        if (property.ValidateValue != null && !property.ValidateValue(this, value))
            throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));

        if (property == BindingContextProperty) _contextInherited = (flags & SetFlags.Inherited) != 0;

        var old = GetValue(property);
        slot ??= _slots[property] = new Slot();
        bool changed = !Equals(old, value);
        if (changed)
        {
            property.PropertyChanging?.Invoke(this, old, value);
            OnPropertyChanging(property.PropertyName);
        }
        slot.Value = value;
        slot.IsSet = true;
        slot.DefaultCreated = false;
        slot.FromStyle = (flags & SetFlags.FromStyle) != 0;
        // As MAUI: a two-way binding updates its source before the change callbacks (TextChanged, Toggled, ...) run.
        if ((flags & SetFlags.FromBinding) == 0) slot.Binding?.OnTargetChanged();
        if (changed)
        {
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, old, value);
        }
    }

    /// <summary>
    /// A null property hits a NullReferenceException on the IsReadOnly check here, where MAUI
    /// throws ArgumentNullException.
    /// </summary>
    public void ClearValue(BindableProperty property)
    {
        if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
        ClearValueCore(property);
    }

    public void ClearValue(BindablePropertyKey propertyKey) => ClearValueCore(propertyKey.BindableProperty);

    void ClearValueCore(BindableProperty property)
    {
        if (!_slots.TryGetValue(property, out var slot) || !slot.IsSet) return;
        var old = slot.Value;
        slot.IsSet = false;
        slot.Value = null;
        slot.FromStyle = false;
        var now = GetValue(property);
        if (!Equals(old, now))
        {
            property.PropertyChanging?.Invoke(this, old, now);
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, old, now);
        }
    }

    public bool IsSet(BindableProperty targetProperty) => _slots.TryGetValue(targetProperty, out var slot) && slot.IsSet;

    public void SetBinding(BindableProperty targetProperty, BindingBase binding)
    {
        if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
        if (binding == null) throw new ArgumentNullException(nameof(binding));
        RemoveBinding(targetProperty);
        if (!_slots.TryGetValue(targetProperty, out var slot)) slot = _slots[targetProperty] = new Slot();
        slot.Binding = new BindingExpression(this, targetProperty, binding);
        slot.Binding.Apply();
    }

    public void RemoveBinding(BindableProperty property)
    {
        if (_slots.TryGetValue(property, out var slot) && slot.Binding != null)
        {
            slot.Binding.Unapply();
            slot.Binding = null;
        }
    }

    // stand-in: the binding currently set on a property (null if none)
    public BindingBase GetBinding(BindableProperty property) => _slots.TryGetValue(property, out var slot) ? slot.Binding?.Binding : null;

    public static void SetInheritedBindingContext(BindableObject bindable, object value)
    {
        if (bindable == null) return;
        bindable.InheritedContext = value;
        bindable._slots.TryGetValue(BindingContextProperty, out var slot);
        if (slot?.Binding != null) { slot.Binding.Apply(); return; }
        if (slot != null && slot.IsSet && !bindable._contextInherited) return;
        bindable.SetValueCore(BindingContextProperty, value, SetFlags.Inherited);
    }

    internal void ApplyStyleValue(BindableProperty property, object value) => SetValueCore(property, value, SetFlags.FromStyle);

    internal void ClearStyleValue(BindableProperty property)
    {
        if (_slots.TryGetValue(property, out var slot) && slot.IsSet && slot.FromStyle) ClearValueCore(property);
    }

    // Sets a value from the control itself (e.g. a user's tap): keeps one-way bindings, pushes two-way ones.
    internal void SetValueFromControl(BindableProperty property, object value) => SetValueCore(property, value, SetFlags.KeepBindings);

    void BindingContextChangedCore()
    {
        foreach (var (bp, slot) in _slots.ToArray())
            if (slot.Binding != null && bp != BindingContextProperty && !slot.Binding.HasOwnSource) slot.Binding.Apply();
        PropagateBindingContext(BindingContext);
        OnBindingContextChanged();
    }

    internal virtual void PropagateBindingContext(object context) { }

    protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null) =>
        PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

    protected void ApplyBindings()
    {
        foreach (var slot in _slots.Values.ToArray()) slot.Binding?.Apply();
    }

    protected void UnapplyBindings()
    {
        foreach (var slot in _slots.Values) slot.Binding?.Unapply();
    }
}
