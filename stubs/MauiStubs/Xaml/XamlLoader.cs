// Stand-in for the runtime XAML loader of .NET MAUI (Microsoft.Maui.Controls.Xaml): the generated InitializeComponent() calls Load.
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Maui.Controls.Xaml;

public static class XamlLoader
{
    private static readonly object _lock = new();
    private static readonly Dictionary<Assembly, Dictionary<string, string>> _classes = [];
    private static readonly Dictionary<(Assembly, string), XDocument> _documents = [];
    private static readonly HashSet<string> _warnings = [];

    // Builds the tree of the embedded .xaml whose x:Class is callingType into root.
    public static void Load(object root, Type callingType)
    {
        ArgumentNullException.ThrowIfNull(root);
        ArgumentNullException.ThrowIfNull(callingType);
        var assembly = callingType.Assembly;
        XDocument document;
        string resource;
        lock (_lock)
        {
            if (!ClassesOf(assembly).TryGetValue(callingType.FullName!, out resource))
                throw new XamlParseException($"No embedded .xaml resource with x:Class=\"{callingType.FullName}\" in {assembly.GetName().Name}");
            if (!_documents.TryGetValue((assembly, resource), out document))
            {
                using var stream = assembly.GetManifestResourceStream(resource)!;
                try { document = XDocument.Load(stream, LoadOptions.SetLineInfo); }
                catch (XmlException e) { throw new XamlParseException(e.Message, resource, e.LineNumber, e); }
                _documents[(assembly, resource)] = document;
            }
        }
        new XamlBuilder(resource, assembly, root).LoadRoot(document.Root);
    }

    // x:Class -> manifest resource name, read from the root element of each embedded .xaml.
    private static Dictionary<string, string> ClassesOf(Assembly assembly)
    {
        if (_classes.TryGetValue(assembly, out var map))
            return map;
        map = [];
        foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
        {
            try
            {
                using var reader = XmlReader.Create(assembly.GetManifestResourceStream(name)!);
                reader.MoveToContent();
                var xClass = reader.GetAttribute("Class", XamlTypes.XUri);
                if (xClass != null && !map.TryAdd(xClass, name))
                    Warn(name, 1, $"x:Class {xClass} is also in {map[xClass]}; using that one");
            }
            catch (XmlException e)
            {
                Warn(name, e.LineNumber, e.Message);
            }
        }
        return _classes[assembly] = map;
    }

    // Unknown members and unresolved values are skipped with a warning (once per place), as a tolerant loader.
    internal static void Warn(string resource, int line, string message)
    {
        var text = $"XAML warning: {resource}({line}): {message}";
        lock (_warnings)
            if (!_warnings.Add(text))
                return;
        Console.Error.WriteLine(text);
        System.Diagnostics.Debug.WriteLine(text);
    }
}
