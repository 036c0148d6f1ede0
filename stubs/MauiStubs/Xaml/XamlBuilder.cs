// Stand-in for the element-tree builder of the .NET MAUI XAML loader: elements, attributes, property elements, content, events, templates.
using System.Collections;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Maui.Controls.Internals;

namespace Microsoft.Maui.Controls.Xaml;

internal sealed class XamlBuilder
{
    private static readonly XNamespace _x = XamlTypes.XUri;

    private readonly string _resource;
    private readonly Assembly _assembly;
    private readonly object _root;              // the x:Class instance: event handlers are its methods
    private readonly List<INameScope> _scopes;  // outermost first; a template instance adds its own
    private readonly List<object> _parents;     // the objects being built, outermost first

    public XamlBuilder(string resource, Assembly assembly, object root) : this(resource, assembly, root, [], []) { }

    private XamlBuilder(string resource, Assembly assembly, object root, List<INameScope> scopes, List<object> parents)
    {
        _resource = resource;
        _assembly = assembly;
        _root = root;
        _scopes = scopes;
        _parents = parents;
    }

    public void LoadRoot(XElement element)
    {
        var scope = new NameScope();
        if (_root is BindableObject bindable)
            NameScope.SetNameScope(bindable, scope);
        _scopes.Add(scope);
        Populate(_root, element);
    }

    // ==== elements

    private object Create(XElement element)
    {
        var type = ResolveElementType(element);
        object instance;
        try
        {
            if (typeof(Style).IsAssignableFrom(type) && element.Attribute("TargetType") is { } targetType && type.GetConstructor([typeof(Type)]) != null)
                instance = Activator.CreateInstance(type, ResolveType(targetType.Value, element));
            else
                instance = Activator.CreateInstance(type, nonPublic: true);
        }
        catch (Exception e) when (e is TargetInvocationException or MissingMethodException or MemberAccessException or ArgumentException)
        {
            var inner = (e as TargetInvocationException)?.InnerException ?? e;
            throw Error(element, $"can't create {type.FullName}: {inner.Message}", inner);
        }
        Populate(instance, element);
        return instance switch
        {
            IOnPlatformValue onPlatform => onPlatform.GetPlatformValue(),
            IMarkupExtension extension => extension.ProvideValue(new ServiceProvider(this, element, null, null)),
            _ => instance,
        };
    }

    private Type ResolveElementType(XElement element)
    {
        var typeArguments = element.Attribute(_x + "TypeArguments")?.Value;
        var args = typeArguments == null ? null : XamlTypes.ResolveTypeArguments(typeArguments, element, _assembly);
        var name = element.Name.LocalName + (args == null ? "" : $"`{args.Length}");
        var type = XamlTypes.Resolve(element.Name.NamespaceName, name, _assembly)
            ?? throw Error(element, $"unknown element type {element.Name.LocalName} (xmlns \"{element.Name.NamespaceName}\")");
        return args == null ? type : type.MakeGenericType(args);
    }

    // x:Name, then Resources, then attributes (Style first, so local values win), then children in document order.
    private void Populate(object instance, XElement element)
    {
        _parents.Add(instance);
        try
        {
            if (element.Attribute(_x + "Name")?.Value is { } name)
                RegisterName(name, instance, element);
            var resources = element.Elements().Where(e => e.Name.LocalName.EndsWith(".Resources")).ToList();
            foreach (var child in resources)
                SetPropertyElement(instance, child);
            foreach (var attribute in element.Attributes().OrderBy(a => a.Name.LocalName is "Style" or "Property" ? 0 : 1))
                SetAttribute(instance, element, attribute);
            foreach (var child in element.Elements().Except(resources))
            {
                if (child.Name.LocalName.Contains('.'))
                    SetPropertyElement(instance, child);
                else if (instance is DataTemplate template)
                    SetTemplate(template, child);
                else
                    AddContent(instance, element, child.Attribute(_x + "Key")?.Value, Create(child), child);
            }
            if (!element.HasElements && string.Concat(element.Nodes().OfType<XText>().Select(t => t.Value)).Trim() is { Length: > 0 } text)
                AddContent(instance, element, null, text, element);
        }
        finally
        {
            _parents.RemoveAt(_parents.Count - 1);
        }
    }

    private void RegisterName(string name, object instance, XElement element)
    {
        try
        {
            _scopes[^1].RegisterName(name, instance);
        }
        catch (ArgumentException e)
        {
            Warn(element, $"x:Name {name}: {e.Message}");
        }
        // the name given by the enclosing XAML wins over a view's own root x:Name ("this")
        if (instance is Element named && (instance != _root || string.IsNullOrEmpty(named.StyleId)))
            named.StyleId = name;
    }

    // A DataTemplate keeps its content as a factory: fresh objects and a fresh namescope per instance.
    private void SetTemplate(DataTemplate template, XElement content)
    {
        var scopes = _scopes.ToList();
        var parents = _parents.ToList();
        template.LoadTemplate = () =>
        {
            var scope = new NameScope();
            var value = new XamlBuilder(_resource, _assembly, _root, [.. scopes, scope], [.. parents]).Create(content);
            if (value is BindableObject bindable)
                NameScope.SetNameScope(bindable, scope);
            return value;
        };
    }

    // ==== members

    private sealed class Member
    {
        public string Name;
        public Type Owner;
        public BindableProperty Property;
        public PropertyInfo Clr;
        public MethodInfo AttachedSetter;
        public MethodInfo AttachedGetter;
        public EventInfo Event;

        // [TypeConverter] on the CLR property or the static Get/Set accessor (e.g. AbsoluteLayout.GetLayoutBounds)
        public TypeConverter Converter =>
            new MemberInfo[] { Clr, AttachedGetter, AttachedSetter }.Select(m => m?.GetCustomAttribute<TypeConverterAttribute>())
                .FirstOrDefault(a => a != null) is { } attribute && Type.GetType(attribute.ConverterTypeName) is { } converterType
                ? (TypeConverter)Activator.CreateInstance(converterType) : null;

        public Type Type => Property?.ReturnType ?? Clr?.PropertyType ?? AttachedSetter?.GetParameters()[1].ParameterType ?? typeof(object);
    }

    // "Text", "Grid.Row" (attached), "Label.Text"/"ctrl:JettyLabel.FormattedText" (property element of its own type).
    private Member FindMember(object target, string uri, string name)
    {
        var owner = target.GetType();
        var attached = false;
        var dot = name.LastIndexOf('.');
        if (dot > 0)
        {
            var ownerType = XamlTypes.Resolve(uri, name[..dot], _assembly);
            if (ownerType != null && !ownerType.IsInstanceOfType(target))
            {
                owner = ownerType;
                attached = true;
            }
            name = name[(dot + 1)..];
        }
        var member = new Member { Name = name, Owner = owner, Property = FindBindableProperty(owner, name) };
        const BindingFlags statics = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        member.AttachedSetter = owner.GetMethods(statics).FirstOrDefault(m => m.Name == "Set" + name && m.GetParameters().Length == 2);
        member.AttachedGetter = owner.GetMethods(statics).FirstOrDefault(m => m.Name == "Get" + name && m.GetParameters().Length == 1);
        if (!attached)
        {
            member.Clr = FindProperty(owner, name);
            member.Event = owner.GetEvent(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        }
        return member.Property != null || member.Clr != null || member.AttachedSetter != null || member.Event != null ? member : null;
    }

    private static BindableProperty FindBindableProperty(Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
            if (t.GetField(name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly)?.GetValue(null) is BindableProperty property)
                return property;
        return null;
    }

    private static PropertyInfo FindProperty(Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
            if (t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) is { } property && property.GetIndexParameters().Length == 0)
                return property;
        return null;
    }

    private static string ContentPropertyOf(Type type) => type.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;

    // ==== attributes

    private void SetAttribute(object target, XElement element, XAttribute attribute)
    {
        var ns = attribute.Name.Namespace;
        var name = attribute.Name.LocalName;
        if (attribute.IsNamespaceDeclaration || ns == _x || (ns != XNamespace.None && !name.Contains('.')) || (target is Style { TargetType: not null } && name == "TargetType"))
            return;
        var member = FindMember(target, ns == XNamespace.None ? element.GetDefaultNamespace().NamespaceName : ns.NamespaceName, name);
        if (member == null)
        {
            // An unknown attribute is only warned about and skipped, whereas MAUI's XAML loader
            // throws a XamlParseException here unless an exception handler is set.
            Warn(attribute, $"{target.GetType().Name} has no property or event {name}; skipped");
            return;
        }
        if (member.Event != null)
        {
            WireEvent(target, member.Event, attribute.Value.Trim(), attribute);
            return;
        }
        object value = attribute.Value;
        if (MarkupParser.IsMarkup(attribute.Value))
        {
            try
            {
                value = Evaluate(MarkupParser.Parse(attribute.Value), element, target, member);
            }
            catch (Exception e) when (e is XamlParseException or TargetInvocationException or MissingMemberException or InvalidOperationException
                or System.Resources.MissingManifestResourceException)
            {
                // A markup extension that fails is likewise only warned about and the attribute
                // left unset, where MAUI's loader lets the XamlParseException surface unless an
                // exception handler is set.
                Warn(attribute, $"{name}=\"{attribute.Value}\": {(e as TargetInvocationException)?.InnerException?.Message ?? e.Message}; skipped");
                return;
            }
        }
        else if (attribute.Value.StartsWith("{}"))
            value = attribute.Value[2..];
        Assign(target, member, value, element, attribute);
    }

    private object Evaluate(MarkupNode node, XElement element, object target, Member member)
    {
        var type = XamlTypes.Resolve(node.TypeName, element, _assembly, extension: true);
        if (type == null || !typeof(IMarkupExtension).IsAssignableFrom(type))
            throw new XamlParseException($"unknown markup extension {node.TypeName}");
        var extension = Activator.CreateInstance(type);
        foreach (var (name, raw) in node.Arguments)
        {
            var value = raw is MarkupNode nested ? Evaluate(nested, element, extension, null) : raw;
            var propertyName = name ?? ContentPropertyOf(type) ?? throw new XamlParseException($"{type.Name} takes no positional argument");
            var property = FindProperty(type, propertyName) ?? throw new XamlParseException($"{type.Name} has no property {propertyName}");
            if (!TryConvert(value, property.PropertyType, element, out var converted))
                throw new XamlParseException($"can't convert '{value}' to {property.PropertyType.Name} for {type.Name}.{propertyName}");
            property.SetValue(extension, converted);
        }
        return ((IMarkupExtension)extension).ProvideValue(new ServiceProvider(this, element, target, (object)member?.Property ?? member?.Clr));
    }

    private void WireEvent(object target, EventInfo @event, string handlerName, IXmlLineInfo line)
    {
        var parameters = @event.EventHandlerType!.GetMethod("Invoke")!.GetParameters();
        MethodInfo method = null;
        for (var t = _root.GetType(); t != null && method == null; t = t.BaseType)
            method = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
                .FirstOrDefault(m => m.Name == handlerName && m.GetParameters() is var p && p.Length == parameters.Length
                    && p.Select((q, i) => q.ParameterType.IsAssignableFrom(parameters[i].ParameterType)).All(ok => ok));
        if (method == null)
        {
            // A handler that is missing or has no fitting signature only produces a warning,
            // whereas MAUI's loader throws a XamlParseException for it.
            Warn(line, $"no handler {handlerName} on {_root.GetType().Name} for {target.GetType().Name}.{@event.Name}; skipped");
            return;
        }
        var instance = method.IsStatic ? null : _root;
        var handler = Delegate.CreateDelegate(@event.EventHandlerType, instance, method, throwOnBindFailure: false);
        if (handler == null)
        {
            // e.g. a value-type argument: adapt with a small lambda
            var args = parameters.Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var call = Expression.Call(instance == null ? null : Expression.Constant(instance), method,
                args.Select((a, i) => (Expression)Expression.Convert(a, method.GetParameters()[i].ParameterType)));
            handler = Expression.Lambda(@event.EventHandlerType, call, args).Compile();
        }
        @event.AddEventHandler(target, handler);
    }

    // ==== values

    private void Assign(object target, Member member, object value, XElement element, IXmlLineInfo line)
    {
        // A binding on a member with no BindableProperty is skipped with a warning just below,
        // where MAUI's loader raises a XamlParseException instead.
        if (value is BindingBase binding && !typeof(BindingBase).IsAssignableFrom(member.Type))
        {
            if (member.Property != null && target is BindableObject bindableTarget)
                bindableTarget.SetBinding(member.Property, binding);
            else
                Warn(line, $"{member.Name} is not a bindable property; binding skipped");
            return;
        }
        var type = target is Setter setter && member.Name == nameof(Setter.Value) ? setter.Property?.ReturnType ?? typeof(object) : member.Type;
        object converted = null;
        if (!(value is string text && member.Converter is { } converter && TryConverter(converter, text, out converted))
            && !TryConvert(value, type, element, out converted))
        {
            // A value that can't be converted is skipped with a warning, whereas MAUI's loader
            // throws a XamlParseException for a mismatching value.
            Warn(line, $"can't convert '{value}' to {type.Name} for {member.Name}; skipped");
            return;
        }
        try
        {
            if (member.Property != null && target is BindableObject bindable)
                bindable.SetValue(member.Property, converted);
            else if (member.Clr?.SetMethod is { IsPublic: true })
                member.Clr.SetValue(target, converted);
            else if (member.AttachedSetter != null)
                member.AttachedSetter.Invoke(null, [target, converted]);
            else
                Warn(line, $"{member.Name} is read-only; skipped");
        }
        catch (TargetInvocationException e)
        {
            throw Error(line, $"setting {member.Name} failed: {e.InnerException!.Message}", e.InnerException);
        }
    }

    private bool TryConvert(object value, Type type, XElement element, out object result)
    {
        result = value;
        if (value == null || type == typeof(object) || type.IsInstanceOfType(value))
            return true;
        if (value is string text)
        {
            if (type == typeof(Type))
                return (result = ResolveType(text, element)) != null;
            if (type == typeof(BindableProperty))
                return (result = ResolveSetterProperty(text, element)) != null;
            if (type == typeof(Microsoft.Maui.Graphics.Rect))
                value = text.Replace("AutoSize", "-1");   // AbsoluteLayout.AutoSize
        }
        try
        {
            result = ConvertValue(value, type);
            if (result == null || type.IsInstanceOfType(result))
                return true;
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or NotSupportedException or ArgumentException or OverflowException or InvalidOperationException)
        {
        }
        if (value is not string s)
            return false;
        // a static member of the type by name (Keyboard.Email, LayoutOptions.Center)
        const BindingFlags statics = BindingFlags.Public | BindingFlags.Static;
        result = type.GetProperty(s.Trim(), statics)?.GetValue(null) ?? type.GetField(s.Trim(), statics)?.GetValue(null);
        if (type.IsInstanceOfType(result))
            return true;
        // a comma list into a collection ("Auto,*" -> RowDefinitionCollection, "Android" -> IList<string>)
        var itemType = type.GetInterfaces().Append(type).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>))?.GetGenericArguments()[0];
        if (itemType == null)
            return false;
        var collection = type.IsInterface ? Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType)) : Activator.CreateInstance(type);
        foreach (var part in s.Split(',', StringSplitOptions.TrimEntries))
        {
            if (!TryConvert(part, itemType, element, out var item) || item == null)
            {
                var ctor = itemType.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1);
                if (ctor == null || !TryConvert(part, ctor.GetParameters()[0].ParameterType, element, out var arg))
                    return false;
                item = ctor.Invoke([arg]);
            }
            typeof(ICollection<>).MakeGenericType(itemType).GetMethod("Add")!.Invoke(collection, [item]);
        }
        result = collection;
        return true;
    }

    private static bool TryConverter(TypeConverter converter, string text, out object result)
    {
        try
        {
            result = converter.ConvertFromInvariantString(text);
            return true;
        }
        catch (Exception e) when (e is FormatException or InvalidOperationException or ArgumentException or NotSupportedException)
        {
            result = null;
            return false;
        }
    }

    private Type ResolveType(string name, XElement element) =>
        XamlTypes.Resolve(name, element, _assembly) ?? throw Error(element, $"unknown type {name}");

    // Setter.Property="TextColor" against the enclosing Style's TargetType, or "Grid.Row" (attached).
    private BindableProperty ResolveSetterProperty(string name, XElement element)
    {
        var dot = name.LastIndexOf('.');
        var owner = dot > 0 ? ResolveType(name[..dot], element) : _parents.OfType<Style>().LastOrDefault()?.TargetType;
        return owner == null ? null : FindBindableProperty(owner, name[(dot + 1)..]);
    }

    // ==== property elements and content

    private void SetPropertyElement(object target, XElement propertyElement)
    {
        var name = propertyElement.Name.LocalName;
        var member = FindMember(target, propertyElement.Name.NamespaceName, name);
        if (member == null)
        {
            // As with attributes, an unknown property element only warns here, while MAUI's loader
            // throws a XamlParseException.
            Warn(propertyElement, $"{target.GetType().Name} has no property {name}; skipped");
            return;
        }
        if (!propertyElement.HasElements)
        {
            Assign(target, member, propertyElement.Value.Trim(), propertyElement, propertyElement);
            return;
        }
        foreach (var child in propertyElement.Elements())
            SetItem(target, member, child.Attribute(_x + "Key")?.Value, Create(child), propertyElement, child, propertyElement.Elements().Count() == 1);
    }

    private void AddContent(object target, XElement element, string key, object value, XElement child)
    {
        if (value == null)
            return;
        if (ContentPropertyOf(target.GetType()) is { } contentProperty && FindMember(target, "", contentProperty) is { } member)
            SetItem(target, member, key, value, element, child, true);
        else if (!AddToCollection(target, key, value))
            Warn(child, $"{target.GetType().Name} has no content property for {value?.GetType().Name}; skipped");
    }

    // One value for a property: set it when it fits (a single child), else add it to the property's collection.
    private void SetItem(object target, Member member, string key, object value, XElement element, XElement child, bool single)
    {
        var settable = member.Property != null || member.Clr?.SetMethod is { IsPublic: true } || member.AttachedSetter != null;
        if (single && key == null && settable && (value is BindingBase || member.Type.IsInstanceOfType(value)))
        {
            Assign(target, member, value, element, child);
            return;
        }
        var collection = member.Clr?.GetMethod?.IsPublic == true ? member.Clr.GetValue(target)
            : member.Property != null && target is BindableObject bindable ? bindable.GetValue(member.Property)
            : member.AttachedGetter?.Invoke(null, [target]);
        if (collection == null && !member.Type.IsAbstract && !member.Type.IsInterface && typeof(IEnumerable).IsAssignableFrom(member.Type)
            && member.Type.GetConstructor(Type.EmptyTypes) != null)
        {
            collection = Activator.CreateInstance(member.Type);
            Assign(target, member, collection, element, child);
        }
        if (collection == null || !AddToCollection(collection, key, value))
            Assign(target, member, value, element, child);
    }

    private static bool AddToCollection(object collection, string key, object value)
    {
        switch (collection)
        {
            case ResourceDictionary resources when key != null:
                resources[key] = value;
                return true;
            case ResourceDictionary resources when value is Style style:
                resources.Add(style);
                return true;
            case ResourceDictionary resources when value is ResourceDictionary merged:
                resources.MergedDictionaries.Add(merged);
                return true;
            case ResourceDictionary:
                return false;
            case IDictionary dictionary when key != null:
                dictionary[key] = value;
                return true;
            case IList list when !list.IsFixedSize:
                list.Add(value);
                return true;
        }
        var add = collection.GetType().GetInterfaces().Append(collection.GetType())
            .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>))
            .Select(i => (Item: i.GetGenericArguments()[0], Add: i.GetMethod("Add")))
            .FirstOrDefault(a => value == null || a.Item.IsInstanceOfType(value));
        if (add.Add == null)
            return false;
        add.Add.Invoke(collection, [value]);
        return true;
    }

    // ==== helpers

    private static object ConvertValue(object value, Type type) => ValueConverter.Convert(value, type);

    private void Warn(IXmlLineInfo line, string message) => XamlLoader.Warn(_resource, line?.LineNumber ?? 0, message);

    private XamlParseException Error(IXmlLineInfo line, string message, Exception inner = null) =>
        new(message, _resource, line?.LineNumber ?? 0, inner);

    // The services a markup extension can ask for: target, parents (StaticResource), root, types, names.
    private sealed class ServiceProvider(XamlBuilder builder, XElement element, object target, object targetProperty)
        : IServiceProvider, IProvideParentValues, IRootObjectProvider, IXamlTypeResolver, IReferenceProvider
    {
        public object TargetObject => target;
        public object TargetProperty => targetProperty;
        public IEnumerable<object> ParentObjects => Enumerable.Reverse(builder._parents);
        public object RootObject => builder._root;

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;

        public Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null) =>
            TryResolve(qualifiedTypeName, out var type) ? type : throw new XamlParseException($"unknown type {qualifiedTypeName}");

        public bool TryResolve(string qualifiedTypeName, out Type type) =>
            (type = XamlTypes.Resolve(qualifiedTypeName, element, builder._assembly)) != null;

        public object FindByName(string name) =>
            Enumerable.Reverse(builder._scopes).Select(s => s.FindByName(name)).FirstOrDefault(o => o != null);
    }
}
