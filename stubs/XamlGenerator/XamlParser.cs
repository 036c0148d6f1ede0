// Stand-in for the .NET MAUI XAML source generator: x:Name fields and InitializeComponent().
// This part reads one .xaml file into a small, equatable model (no Roslyn symbols, so the
// incremental pipeline can cache it until the file changes).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace XamlGenerator;

/// <summary>An XML type reference: the element's namespace URI and local name (+ x:TypeArguments, resolved the same way).</summary>
internal sealed record XamlTypeRef(string XmlNamespace, string LocalName, EquatableArray<XamlTypeRef> TypeArguments);

/// <summary>One x:Name that becomes a field.</summary>
internal sealed record XamlName(string Name, XamlTypeRef Type, string Modifier, bool IsRoot, int Line, int Column);

/// <summary>A problem found while reading the file, reported as a warning.</summary>
internal sealed record XamlProblem(string Id, string Message, int Line, int Column);

/// <summary>What the generator needs from one .xaml file.</summary>
internal sealed record XamlFile(
    string Path,
    string ClassNamespace,
    string ClassName,
    XamlTypeRef Root,
    bool RootIsTemplate,
    EquatableArray<XamlName> Names,
    EquatableArray<XamlProblem> Problems)
{
    public bool HasClass => ClassName != null;
    public string FullClassName => string.IsNullOrEmpty(ClassNamespace) ? ClassName : ClassNamespace + "." + ClassName;
}

internal static class XamlParser
{
    public const string Xaml2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
    public const string Xaml2006 = "http://schemas.microsoft.com/winfx/2006/xaml";

    public static XamlFile Parse(string path, string text)
    {
        var problems = new List<XamlProblem>();
        if (text == null)
            return Empty(path, new XamlProblem("JXG001", "could not read the file", 0, 0));

        XDocument doc;
        try
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using var reader = XmlReader.Create(new StringReader(text), settings);
            doc = XDocument.Load(reader, LoadOptions.SetLineInfo);
        }
        catch (XmlException ex)
        {
            return Empty(path, new XamlProblem("JXG001", "malformed XAML, file skipped: " + ex.Message, ex.LineNumber, ex.LinePosition));
        }

        var root = doc.Root;
        if (root == null)
            return Empty(path, new XamlProblem("JXG001", "malformed XAML, file skipped: no root element", 0, 0));

        var classAttr = XAttr(root, "Class");
        if (classAttr == null)
            return Empty(path, null); // resource dictionaries etc. without code-behind: nothing to generate

        var fullClass = classAttr.Value.Trim();
        var lastDot = fullClass.LastIndexOf('.');
        var ns = lastDot < 0 ? "" : fullClass.Substring(0, lastDot);
        var cls = lastDot < 0 ? fullClass : fullClass.Substring(lastDot + 1);
        if (!IsIdentifier(cls) || (ns.Length > 0 && !ns.Split('.').All(IsIdentifier)))
        {
            var (l, c) = LineOf(classAttr);
            return Empty(path, new XamlProblem("JXG002", $"x:Class \"{fullClass}\" is not a valid class name, file skipped", l, c));
        }

        var rootIsTemplate = IsTemplateElement(root);
        var names = new List<XamlName>();
        var seen = new HashSet<string>(StringComparer.Ordinal);
        Collect(root, isRoot: true, inTemplate: rootIsTemplate, names, seen, problems);

        return new XamlFile(path, ns, cls, TypeRefOf(root), rootIsTemplate,
            new EquatableArray<XamlName>(names.ToImmutableArray()),
            new EquatableArray<XamlProblem>(problems.ToImmutableArray()));
    }

    private static XamlFile Empty(string path, XamlProblem problem) =>
        new(path, null, null, null, false, EquatableArray<XamlName>.Empty,
            problem == null ? EquatableArray<XamlProblem>.Empty : new EquatableArray<XamlProblem>(ImmutableArray.Create(problem)));

    private static void Collect(XElement element, bool isRoot, bool inTemplate, List<XamlName> names, HashSet<string> seen, List<XamlProblem> problems)
    {
        var isPropertyElement = element.Name.LocalName.IndexOf('.') >= 0;
        var nameAttr = isPropertyElement ? null : XAttr(element, "Name");
        if (nameAttr != null && !inTemplate)
        {
            var name = nameAttr.Value.Trim();
            var (line, col) = LineOf(nameAttr);
            if (!IsIdentifier(name))
                problems.Add(new XamlProblem("JXG003", $"x:Name \"{nameAttr.Value}\" is not a valid C# identifier, no field generated", line, col));
            else if (seen.Add(name))
                names.Add(new XamlName(name, TypeRefOf(element), FieldModifier(XAttr(element, "FieldModifier")?.Value), isRoot, line, col));
        }

        foreach (var child in element.Elements())
            Collect(child, isRoot: false, inTemplate || IsTemplateElement(child), names, seen, problems);
    }

    /// <summary>DataTemplate / ControlTemplate elements: names inside them live in each instance's own name scope.</summary>
    private static bool IsTemplateElement(XElement element) =>
        element.Name.LocalName is "DataTemplate" or "ControlTemplate";

    private static XamlTypeRef TypeRefOf(XElement context)
    {
        var name = context.Name;
        var args = ImmutableArray<XamlTypeRef>.Empty;
        var typeArgs = XAttr(context, "TypeArguments")?.Value;
        // x:TypeArguments on the x:Class root are the base class's arguments: not the class's own.
        if (typeArgs != null && context.Parent != null)
        {
            var list = new List<XamlTypeRef>();
            foreach (var raw in typeArgs.Split(','))
            {
                var arg = raw.Trim();
                if (arg.Length == 0) continue;
                var colon = arg.IndexOf(':');
                var prefix = colon < 0 ? "" : arg.Substring(0, colon);
                var local = colon < 0 ? arg : arg.Substring(colon + 1);
                var xmlns = prefix.Length == 0 ? context.GetDefaultNamespace() : context.GetNamespaceOfPrefix(prefix);
                list.Add(new XamlTypeRef(xmlns?.NamespaceName ?? "", local, EquatableArray<XamlTypeRef>.Empty));
            }
            args = list.ToImmutableArray();
        }
        return new XamlTypeRef(name.NamespaceName, name.LocalName, new EquatableArray<XamlTypeRef>(args));
    }

    private static XAttribute XAttr(XElement element, string localName) =>
        element.Attribute(XName.Get(localName, Xaml2009)) ?? element.Attribute(XName.Get(localName, Xaml2006));

    private static string FieldModifier(string value)
    {
        switch (value?.Trim().ToLowerInvariant())
        {
            case null: case "": case "private": return "private";
            case "public": return "public";
            case "internal": case "notpublic": case "assembly": return "internal";
            case "protected": case "family": return "protected";
            case "protected internal": case "familyorassembly": return "protected internal";
            case "private protected": case "familyandassembly": return "private protected";
            default: return "private";
        }
    }

    private static (int Line, int Column) LineOf(IXmlLineInfo info) =>
        info.HasLineInfo() ? (info.LineNumber, info.LinePosition) : (0, 0);

    private static bool IsIdentifier(string value) =>
        !string.IsNullOrEmpty(value) && Microsoft.CodeAnalysis.CSharp.SyntaxFacts.IsValidIdentifier(value);
}

/// <summary>An immutable array compared by its items, so that models holding it cache well in the pipeline.</summary>
internal readonly struct EquatableArray<T> : IEquatable<EquatableArray<T>>, IEnumerable<T>
{
    public static readonly EquatableArray<T> Empty = new(ImmutableArray<T>.Empty);
    private readonly ImmutableArray<T> _items;

    public EquatableArray(ImmutableArray<T> items) => _items = items;

    public ImmutableArray<T> Items => _items.IsDefault ? ImmutableArray<T>.Empty : _items;
    public int Length => Items.Length;

    public bool Equals(EquatableArray<T> other) => Items.SequenceEqual(other.Items);
    public override bool Equals(object obj) => obj is EquatableArray<T> other && Equals(other);

    public override int GetHashCode()
    {
        var hash = 17;
        foreach (var item in Items)
            hash = hash * 31 + (item?.GetHashCode() ?? 0);
        return hash;
    }

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Items).GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
