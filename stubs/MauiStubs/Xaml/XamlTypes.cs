// Stand-in for the xmlns-to-type resolution of the .NET MAUI XAML loader.
using System.Collections.Concurrent;
using System.Reflection;
using System.Xml.Linq;

namespace Microsoft.Maui.Controls.Xaml;

internal static class XamlTypes
{
    public const string MauiUri = "http://schemas.microsoft.com/dotnet/2021/maui";
    public const string XUri = "http://schemas.microsoft.com/winfx/2009/xaml";

    // xmlns URI -> CLR namespaces; a trailing '*' means "this namespace and the ones below it".
    private static readonly Dictionary<string, string[]> _known = new()
    {
        [MauiUri] = ["Microsoft.Maui.Controls", "Microsoft.Maui.Controls.Shapes", "Microsoft.Maui.Controls.Xaml",
            "Microsoft.Maui", "Microsoft.Maui.Graphics", "Microsoft.Maui.Layouts"],
        [XUri] = ["Microsoft.Maui.Controls.Xaml", "System"],
        ["http://schemas.telerik.com/2022/xaml/maui"] = ["Telerik.Maui.Controls*", "Telerik.Maui"],
        ["http://schemas.microsoft.com/dotnet/2022/maui/toolkit"] = ["CommunityToolkit.Maui.Views", "CommunityToolkit.Maui.Behaviors",
            "CommunityToolkit.Maui.Converters", "CommunityToolkit.Maui*"],
    };

    private static readonly ConcurrentDictionary<(string, string, Assembly), Type> _cache = new();
    private static readonly ConcurrentDictionary<Assembly, string[]> _namespaces = new();

    // prefix:Name (or Name in the default xmlns) in the scope of `context`; null when not found.
    public static Type Resolve(string qualifiedName, XElement context, Assembly callingAssembly, bool extension = false)
    {
        var colon = qualifiedName.IndexOf(':');
        var ns = colon < 0 ? context.GetDefaultNamespace() : context.GetNamespaceOfPrefix(qualifiedName[..colon].Trim());
        return ns == null ? null : Resolve(ns.NamespaceName, qualifiedName[(colon + 1)..].Trim(), callingAssembly, extension);
    }

    // Markup extensions try Name + "Extension" first, elements try Name first.
    public static Type Resolve(string uri, string name, Assembly callingAssembly, bool extension = false) =>
        extension
            ? Find(uri, name + "Extension", callingAssembly) ?? Find(uri, name, callingAssembly)
            : Find(uri, name, callingAssembly) ?? Find(uri, name + "Extension", callingAssembly);

    public static Type[] ResolveTypeArguments(string typeArguments, XElement context, Assembly callingAssembly) =>
        typeArguments.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(t => Resolve(t, context, callingAssembly)
                ?? throw new XamlParseException($"x:TypeArguments: unknown type {t}"))
            .ToArray();

    private static Type Find(string uri, string name, Assembly callingAssembly) =>
        _cache.GetOrAdd((uri, name, callingAssembly), key => Search(key.Item1, key.Item2, key.Item3));

    private static Type Search(string uri, string name, Assembly callingAssembly)
    {
        string[] namespaces;
        // The ";assembly=" part of a clr-namespace or using URI is dropped in this stub, and every
        // loaded assembly is searched, whereas MAUI looks the type up in the named assembly.
        if (uri.StartsWith("clr-namespace:") || uri.StartsWith("using:"))
            namespaces = [uri[(uri.IndexOf(':') + 1)..].Split(';')[0].Trim()];
        else if (!_known.TryGetValue(uri, out namespaces))
            return null;
        var first = new[] { callingAssembly, typeof(XamlTypes).Assembly, typeof(Microsoft.Maui.Graphics.Color).Assembly }.Distinct().ToArray();
        var rest = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !first.Contains(a)).ToArray();
        foreach (var assemblies in new[] { first, rest })
            foreach (var ns in namespaces)
                foreach (var assembly in assemblies)
                {
                    if (!ns.EndsWith('*'))
                    {
                        if (assembly.GetType($"{ns}.{name}", false) is { } type)
                            return type;
                        continue;
                    }
                    if (assemblies == rest)
                        continue;
                    var root = ns.TrimEnd('*');
                    foreach (var candidate in NamespacesOf(assembly).Where(n => n == root || n.StartsWith(root + ".")))
                        if (assembly.GetType($"{candidate}.{name}", false) is { } type)
                            return type;
                }
        return null;
    }

    private static string[] NamespacesOf(Assembly assembly) => _namespaces.GetOrAdd(assembly, a =>
    {
        Type[] types;
        try { types = a.GetTypes(); }
        catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
        return types.Select(t => t.Namespace).Where(n => n != null).Distinct().ToArray();
    });
}
