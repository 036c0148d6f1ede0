// Stand-in for Microsoft.Maui.Controls.BindableProperty / BindablePropertyKey / BindingMode (.NET MAUI): property metadata for the plain value store.
using System.Diagnostics;

namespace Microsoft.Maui.Controls;

public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

[DebuggerDisplay("{PropertyName}")]
public sealed class BindableProperty
{
    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate object CoerceValueDelegate(BindableObject bindable, object value);
    public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
    public delegate object CreateDefaultValueDelegate(BindableObject bindable);

    public static readonly object UnsetValue = new();

    BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
        ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
        CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator, bool isReadOnly, bool isAttached)
    {
        PropertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
        ReturnType = returnType ?? throw new ArgumentNullException(nameof(returnType));
        // A null declaringType is accepted here; MAUI's BindableProperty throws
        // ArgumentNullException for it, as it does for a null name or return type.
        DeclaringType = declaringType;
        if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
            defaultValue = Activator.CreateInstance(returnType);
        else if (defaultValue != null && !returnType.IsInstanceOfType(defaultValue))
            defaultValue = Internals.ValueConverter.Convert(defaultValue, returnType);
        DefaultValue = defaultValue;
        DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
        ValidateValue = validateValue;
        PropertyChanged = propertyChanged;
        PropertyChanging = propertyChanging;
        CoerceValue = coerceValue;
        DefaultValueCreator = defaultValueCreator;
        IsReadOnly = isReadOnly;
        IsAttached = isAttached;
    }

    public string PropertyName { get; }
    public Type ReturnType { get; }
    public Type DeclaringType { get; }
    public object DefaultValue { get; }
    public BindingMode DefaultBindingMode { get; }
    public bool IsReadOnly { get; }
    internal bool IsAttached { get; }
    /// <summary>
    /// These callback and metadata delegates are public here, while MAUI keeps them internal, so
    /// code that reads them builds only against this stub.
    /// </summary>
    public ValidateValueDelegate ValidateValue { get; }
    public BindingPropertyChangedDelegate PropertyChanged { get; }
    public BindingPropertyChangingDelegate PropertyChanging { get; }
    public CoerceValueDelegate CoerceValue { get; }
    public CreateDefaultValueDelegate DefaultValueCreator { get; }

    public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
        BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
        BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
        CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
        new(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, false);

    public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
        BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
        BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
        CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
        new(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, true);

    public static BindablePropertyKey CreateReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
        BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null,
        BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
        CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
        new(new(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, false));

    public static BindablePropertyKey CreateAttachedReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
        BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null,
        BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
        CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
        new(new(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, true));

    public override string ToString() => PropertyName;
}

public sealed class BindablePropertyKey
{
    internal BindablePropertyKey(BindableProperty property) { BindableProperty = property; }
    public BindableProperty BindableProperty { get; }
}
