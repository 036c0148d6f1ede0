// Stand-in for the markup-extension interfaces, XAML services and built-in extensions of Microsoft.Maui.Controls.Xaml (.NET MAUI).
using System.Reflection;

namespace Microsoft.Maui.Controls.Xaml;

public interface IMarkupExtension
{
    object ProvideValue(IServiceProvider serviceProvider);
}

public interface IMarkupExtension<out T> : IMarkupExtension
{
    new T ProvideValue(IServiceProvider serviceProvider);
}

public interface IProvideValueTarget
{
    object TargetObject { get; }

    object TargetProperty { get; }
}

// The XAML objects enclosing the target, innermost first (the stand-in's loader walks them for StaticResource).
public interface IProvideParentValues : IProvideValueTarget
{
    IEnumerable<object> ParentObjects { get; }
}

public interface IRootObjectProvider
{
    object RootObject { get; }
}

public interface IXamlTypeResolver
{
    Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null);

    bool TryResolve(string qualifiedTypeName, out Type type);
}

public interface IReferenceProvider
{
    object FindByName(string name);
}

[ContentProperty(nameof(Path))]
[AcceptEmptyServiceProvider]
public sealed class BindingExtension : IMarkupExtension<BindingBase>
{
    public string Path { get; set; } = ".";
    public BindingMode Mode { get; set; } = BindingMode.Default;
    public IValueConverter Converter { get; set; }
    public object ConverterParameter { get; set; }
    public string StringFormat { get; set; }
    public object Source { get; set; }
    public object FallbackValue { get; set; }
    public object TargetNullValue { get; set; }

    public BindingBase ProvideValue(IServiceProvider serviceProvider)
    {
        var binding = new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source);
        if (FallbackValue != null)
            binding.FallbackValue = FallbackValue;
        if (TargetNullValue != null)
            binding.TargetNullValue = TargetNullValue;
        return binding;
    }

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}

[ContentProperty(nameof(Key))]
public sealed class StaticResourceExtension : IMarkupExtension
{
    public string Key { get; set; }

    public object ProvideValue(IServiceProvider serviceProvider)
    {
        if (Key == null)
            throw new XamlParseException("StaticResource: no Key");
        var parents = (serviceProvider?.GetService(typeof(IProvideParentValues)) as IProvideParentValues)?.ParentObjects ?? [];
        foreach (var parent in parents)
        {
            var resources = parent as ResourceDictionary ?? (parent as VisualElement)?.Resources ?? (parent as Application)?.Resources;
            if (resources != null && resources.TryGetValue(Key, out var value))
                return value;
        }
        if (Application.Current?.Resources is { } appResources && appResources.TryGetValue(Key, out var appValue))
            return appValue;
        throw new XamlParseException($"StaticResource not found for key {Key}");
    }
}

[ContentProperty(nameof(Member))]
public sealed class StaticExtension : IMarkupExtension
{
    public string Member { get; set; }

    public object ProvideValue(IServiceProvider serviceProvider)
    {
        var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver
            ?? throw new ArgumentException("x:Static needs an IXamlTypeResolver");
        // prefix:Type.Member, prefix:Outer.Inner.Member (nested types)
        var dot = Member?.IndexOf('.', Member.IndexOf(':') + 1) ?? -1;
        if (dot < 0)
            throw new XamlParseException($"x:Static: '{Member}' is not of the form Type.Member");
        var type = resolver.Resolve(Member[..dot], serviceProvider);
        var rest = Member[(dot + 1)..].Split('.');
        for (var i = 0; i < rest.Length - 1; i++)
            type = type.GetNestedType(rest[i], BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new XamlParseException($"x:Static: no nested type {rest[i]} in {type.FullName}");
        var name = rest[^1];
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        if (type.GetField(name, flags) is { } field)
            return field.GetValue(null);
        if (type.GetProperty(name, flags) is { } property)
            return property.GetValue(null);
        throw new XamlParseException($"x:Static: no static member {name} on {type.FullName}");
    }
}

[ContentProperty(nameof(Name))]
public sealed class ReferenceExtension : IMarkupExtension
{
    public string Name { get; set; }

    public object ProvideValue(IServiceProvider serviceProvider)
    {
        var provider = serviceProvider?.GetService(typeof(IReferenceProvider)) as IReferenceProvider;
        return provider?.FindByName(Name) ?? throw new XamlParseException($"x:Reference: can't find an object named {Name}");
    }
}

public sealed class NullExtension : IMarkupExtension
{
    public object ProvideValue(IServiceProvider serviceProvider) => null;
}

[ContentProperty(nameof(TypeName))]
public sealed class TypeExtension : IMarkupExtension<Type>
{
    public string TypeName { get; set; }

    public Type ProvideValue(IServiceProvider serviceProvider) =>
        (serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver
            ?? throw new ArgumentException("x:Type needs an IXamlTypeResolver")).Resolve(TypeName, serviceProvider);

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}

// The stand-in device is a phone: Phone, else Default. The loader converts the result to the target property's type.
public sealed class OnIdiomExtension : IMarkupExtension
{
    public object Default { get; set; }
    public object Phone { get; set; }
    public object Tablet { get; set; }
    public object Desktop { get; set; }
    public object TV { get; set; }
    public object Watch { get; set; }
    public IValueConverter Converter { get; set; }
    public object ConverterParameter { get; set; }

    /// <summary>
    /// When no value is set at all, this returns null, whereas MAUI's OnIdiom throws a
    /// XamlParseException asking for at least one idiom or Default.
    /// </summary>
    public object ProvideValue(IServiceProvider serviceProvider)
    {
        var value = Phone ?? Default;
        return Converter == null ? value : Converter.Convert(value, typeof(object), ConverterParameter, System.Globalization.CultureInfo.CurrentUICulture);
    }
}

// The stand-in platform is Android: Android, else Default.
public sealed class OnPlatformExtension : IMarkupExtension
{
    public object Default { get; set; }
    public object Android { get; set; }
    public object iOS { get; set; }
    public object MacCatalyst { get; set; }
    public object WinUI { get; set; }
    public object Tizen { get; set; }

    /// <summary>
    /// When nothing is set, this also gives null where MAUI's OnPlatform throws a
    /// XamlParseException, and this stub lacks the Converter and ConverterParameter that MAUI's
    /// OnPlatform extension offers.
    /// </summary>
    public object ProvideValue(IServiceProvider serviceProvider) => Android ?? Default;
}

// The loader replaces an element that implements this (OnPlatform<T>) by the value for the stand-in's platform.
internal interface IOnPlatformValue
{
    object GetPlatformValue();
}
