// Stand-in for the markup-extension syntax parser of the .NET MAUI XAML loader: {Type positional, Name=Value, Name={Nested}, Name='quoted'}.
using System.Text;

namespace Microsoft.Maui.Controls.Xaml;

internal sealed class MarkupNode
{
    public string TypeName;

    // Name is null for a positional argument; Value is a string or a nested MarkupNode.
    public readonly List<(string Name, object Value)> Arguments = [];
}

internal static class MarkupParser
{
    public static bool IsMarkup(string value) => value != null && value.StartsWith('{') && !value.StartsWith("{}");

    public static MarkupNode Parse(string text)
    {
        var pos = 0;
        var node = ParseNode(text, ref pos);
        SkipSpace(text, ref pos);
        if (pos != text.Length)
            throw new XamlParseException($"Unexpected text after the markup extension: '{text[pos..]}'");
        return node;
    }

    private static MarkupNode ParseNode(string text, ref int pos)
    {
        Expect(text, ref pos, '{');
        SkipSpace(text, ref pos);
        var start = pos;
        while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != ',' && text[pos] != '}')
            pos++;
        var node = new MarkupNode { TypeName = text[start..pos] };
        if (node.TypeName.Length == 0)
            throw new XamlParseException($"Markup extension without a type: '{text}'");
        while (true)
        {
            SkipSpace(text, ref pos);
            if (pos >= text.Length)
                throw new XamlParseException($"Unterminated markup extension: '{text}'");
            if (text[pos] == '}')
            {
                pos++;
                return node;
            }
            var first = ParseValue(text, ref pos, stopAtEquals: true);
            SkipSpace(text, ref pos);
            if (pos < text.Length && text[pos] == '=' && first is string name)
            {
                pos++;
                SkipSpace(text, ref pos);
                node.Arguments.Add((name.Trim(), ParseValue(text, ref pos, stopAtEquals: false)));
            }
            else
                node.Arguments.Add((null, first));
            SkipSpace(text, ref pos);
            if (pos < text.Length && text[pos] == ',')
                pos++;
        }
    }

    private static object ParseValue(string text, ref int pos, bool stopAtEquals)
    {
        if (pos < text.Length && text[pos] == '{')
            return ParseNode(text, ref pos);
        var sb = new StringBuilder();
        if (pos < text.Length && text[pos] is '\'' or '"')
        {
            var quote = text[pos++];
            while (pos < text.Length && text[pos] != quote)
            {
                if (text[pos] == '\\' && pos + 1 < text.Length)
                    pos++;
                sb.Append(text[pos++]);
            }
            Expect(text, ref pos, quote);
            return sb.ToString();
        }
        while (pos < text.Length && text[pos] != ',' && text[pos] != '}' && !(stopAtEquals && text[pos] == '='))
        {
            if (text[pos] == '\\' && pos + 1 < text.Length)
                pos++;
            sb.Append(text[pos++]);
        }
        return sb.ToString().Trim();
    }

    private static void SkipSpace(string text, ref int pos)
    {
        while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            pos++;
    }

    private static void Expect(string text, ref int pos, char c)
    {
        if (pos >= text.Length || text[pos] != c)
            throw new XamlParseException($"Expected '{c}' in markup extension '{text}'");
        pos++;
    }
}
