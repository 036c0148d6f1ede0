/*
 * Converts rich-text HTML for display and editing. The StripTags family turns HTML into plain
 * text, optionally trimmed by Summarize, while EncodeFormatting goes the other way. PrepairHTML
 * rewrites tables and lists into a form marked with data-row, data-cell and data-list attributes,
 * and RestoreHTML turns the list markers back into ul tags. Both work on the token list from
 * TokenizeHTML, edit tokens in place and join them with DetokenizeHTML. The Javascript helpers
 * escape and unescape text for quoted script strings.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

using Newtonsoft.Json;

namespace Jetty_Mobile.Helpers.Utility;

public static class HtmlUtil
{
    /// <summary>
    /// Null becomes an empty string. Longer text is cut so the result, ellipsis included, is
    /// exactly maxLength characters: "Hello world" with maxLength 8 keeps "Hello" and returns
    /// "Hello...". Shorter text is returned unchanged.
    /// </summary>
    public static string Summarize(string text, int maxLength)
    {
        var workingText = text ?? "";

        if (workingText.Length > maxLength)
        {
            workingText = workingText[..(maxLength - 3)] + "...";
        }

        return workingText;
    }

    /// <summary>
    /// A maxLength of 0 means no trimming; null input yields an empty string.
    /// </summary>
    public static string StripTags(string sourceData, int maxLength = 0)
    {
        string result = string.Empty;

        if (sourceData != null)
        {
            // List items become spaces before tags are removed, so "<li>a</li><li>b</li>" reads "
            // a b" rather than "ab".
            result = sourceData.Replace("<li>", " ");

            // remove all HTML tags from string.
            result = Regex.Replace(result, @"<.*?>", string.Empty);
            // Entities are decoded only after tags are gone, so escaped text such as "&lt;b&gt;"
            // survives as a literal "<b>" instead of being stripped as a tag.
            result = System.Web.HttpUtility.HtmlDecode(result);
        }

        return (maxLength == 0) ? result : Summarize(result, maxLength);
    }

    /// <summary>
    /// Produces a single line: "a\r\nb" becomes "a b". The lazy pattern stops at the first "&gt;"
    /// of each tag. Because "." does not match a line feed, a tag split across lines stays in
    /// place.
    /// </summary>
    public static string StripTagsAndFormat(string sourceData, int maxLength = 0)
    {
        string result = string.Empty;

        if (sourceData != null)
        {
            // remove all HTML tags from string.
            result = Regex.Replace(sourceData, @"<.*?>", string.Empty);
            result = result.Replace("\n", " ");
            result = result.Replace("\r", string.Empty);
            result = result.Replace("\t", string.Empty);
            result = System.Web.HttpUtility.HtmlDecode(result);
        }

        return (maxLength == 0) ? result : Summarize(result, maxLength);
    }

    /// <summary>
    /// Keeps line structure. Closing headings, paragraphs and br variants become line feeds,
    /// ordered items are numbered and unordered items get "* ", then the remaining tags are
    /// removed. Tracing "&lt;ol&gt;&lt;li&gt;A&lt;/li&gt;&lt;li&gt;B&lt;/li&gt;&lt;/ol&gt;" gives
    /// "1. A\n2. B\n".
    /// </summary>
    public static string StripTagsAndKeepFormat(string sourceData, int maxLength = 0)
    {
        string result = string.Empty;

        if (sourceData != null)
        {
            result = sourceData.Replace("</h1>", "\n");
            result = result.Replace("</h2>", "\n");
            result = result.Replace("</h3>", "\n");
            result = result.Replace("</h4>", "\n");
            result = result.Replace("</h5>", "\n");
            result = result.Replace("</h6>", "\n");
            result = result.Replace("<br />", "\n");
            result = result.Replace("<br/>", "\n");
            result = result.Replace("<br>", "\n");
            result = result.Replace("<BR>", "\n");
            result = result.Replace("<BR/>", "\n");
            result = result.Replace("</p>", "\n");

            int start = 0;
            while ((start = result.IndexOf("<ol>", start)) >= 0)
            {
                int endOfList = result.IndexOf("</ol>", start);
                if (endOfList < 0) endOfList = result.Length;

                start = result.IndexOf("<li>", start);
                int itemNumber = 0;
                // Only "<li>" tags before this list's closing tag are numbered, so the next list
                // restarts at 1. An unclosed list runs to the end of the text.
                while (start >= 0 && start < endOfList)
                {
                    itemNumber++;
                    int lengthBefore = result.Length;
                    // Every "<ol>" before this item is removed in the same step, so the length
                    // change is measured rather than computed. For the first item above, dropping
                    // "<ol>" and "<li>" and adding "1. " shrinks the text by 5, and endOfList
                    // moves by the same amount.
                    result = result[..start].Replace("<ol>", "")
                        + itemNumber.ToString() + ". "
                        + result[(start + "<li>".Length)..];
                    endOfList += result.Length - lengthBefore;

                    start = result.IndexOf("<li>", start);
                }

                // Clamped to the current length so the outer IndexOf never starts past the end.
                start = (result.Length > endOfList) ? endOfList : result.Length;
            }

            result = result.Replace("<ul>", "");
            result = result.Replace("</ul>", "");
            result = result.Replace("<ol>", "");
            result = result.Replace("</ol>", "");
            result = result.Replace("<li>", "* ");
            result = result.Replace("</li>", "\n");
            result = result.Replace("<p>", "\t");
            result = result.Replace("</p>", "");

            // remove all HTML tags from string.
            result = Regex.Replace(result, @"<.*?>", string.Empty);
            result = System.Web.HttpUtility.HtmlDecode(result);
        }

        return (maxLength == 0) ? result : Summarize(result, maxLength);
    }

    /// <summary>
    /// HTML-encodes unless convertTags is false, turns line feeds into "&lt;br/&gt;" and by default
    /// wraps everything in a paragraph: "a&lt;b\nc" becomes
    /// "&lt;p&gt;a&amp;lt;b&lt;br/&gt;c&lt;/p&gt;". With preserveNewline set, the original line
    /// feeds are kept after each break and after "&lt;/p&gt;". Null input with includeParagraph
    /// returns "&lt;p&gt;&lt;/p&gt;".
    /// </summary>
    public static string EncodeFormatting(string sourceData, bool convertTags = true, bool includeParagraph = true, bool preserveNewline = false)
    {
        string result = string.Empty;

        if (sourceData != null)
        {
            result = convertTags ? HttpUtility.HtmlEncode(sourceData) : sourceData;
            result = result.Replace("\n", preserveNewline ? "<br/>\n" : "<br/>");
        }

        if (includeParagraph)
        {
            result = preserveNewline ? "<p>" + result + "</p>\n" : "<p>" + result + "</p>";
        }

        return result;
    }

    /// <summary>
    /// Removes both real CR and LF characters and their escaped two-character forms, backslash-r
    /// and backslash-n.
    /// </summary>
    public static string StripLinefeeds(string html)
    {
        string backslash = @"\";
        string result = html.Replace(backslash + "r", "");
        result = result.Replace(backslash + "n", "");
        result = result.Replace("\r", "");
        result = result.Replace("\n", "");

        return result;
    }

    /// <summary>
    /// A tag runs from "&lt;" to "&gt;", and a line feed starts a new token.
    /// "&lt;p&gt;Hi\nthere&lt;/p&gt;" yields "&lt;p&gt;", "Hi", "\nthere", "&lt;/p&gt;". Every
    /// character is appended exactly once and in order, so joining the tokens reproduces the input.
    /// </summary>
    public static List<string> TokenizeHTML(string html)
    {
        var tokenList = new List<string>();

        string token = "";
        string charString = html;

        for (int i = 0; i < charString.Length; i++)
        {
            if (charString[i] == '>')
            {
                if (token != "")
                {
                    token += charString[i];
                    tokenList.Add(token);
                    token = "";
                }
                else
                {
                    // A ">" with no open token is kept as the first character of the next text
                    // token.
                    token += charString[i];
                }
            }
            else if (charString[i] == '<')
            {
                if (token != "")
                {
                    tokenList.Add(token);
                    token = "";
                    token += charString[i];
                }
                else
                {
                    token += charString[i];
                }
            }
            else if (charString[i] == '\n')
            {
                if (token != "")
                {
                    tokenList.Add(token);
                    token = "";
                    token += charString[i];
                }
                else
                {
                    token += charString[i];
                }
            }
            else
            {
                token += charString[i];
            }
        }

        if (token != "")
        {
            tokenList.Add(token);
        }

        return tokenList;
    }

    public static string DetokenizeHTML(List<string> tokens)
    {
        StringBuilder result = new StringBuilder();

        foreach (string token in tokens)
        {
            result.Append(token);
        }

        return result.ToString();
    }

    /// <summary>
    /// Tables get the "quill-better-table" class and a fixed pixel width. Rows and new cells get
    /// data-row and data-cell ids, and each new cell gets an inner paragraph. Inside tables, tags
    /// starting "&lt;h" become bold, and div tags are dropped. A ul becomes an ol marked
    /// data-list="unordered", and items are marked "ordered" or "bullet". On Android, line-break
    /// tokens are stripped or wrapped in paragraphs. Tokens that already carry these attributes are
    /// left as they are.
    /// </summary>
    public static string PrepairHTML(string html, string tableWidth = "600")
    {
        string backslash = @"\";
        string lineFeed = backslash + "n";
        string carriageReturn = backslash + "r";

        // tableIndex counts tables across the whole document, rowIndex restarts at each "</table"
        // and cellIndex at each "</tr".
        int tableIndex = 0;
        int rowIndex = 0;
        int cellIndex = 0;
        string rowId = "";
        string cellId = "";
        string attribute = "";
        bool isTableCellInserted = false;
        bool isTableContent = false;

        // A stack of open list kinds with the innermost at index 0, so after a nested list closes,
        // items take their parent's kind again.
        var htmlListTypes = new List<HTMLListType>();

        List<string> tokens = TokenizeHTML(html);

        for (int i = 0; i < tokens.Count; i++)
        {
            string token = tokens[i];

            if (token.StartsWith("<table"))
            {
                tableIndex++;
                isTableContent = true;

                if (!token.Contains("class=\"quill-better-table\""))
                {
                    tokens[i] = $"<table class=\"quill-better-table\" style=\"width: {tableWidth}px;\">";
                }
            }
            else if (token.StartsWith("<tr"))
            {
                rowIndex++;

                if (!token.Contains("data-row"))
                {
                    // The second row of the third table gets "row-32". Replacing ">" swaps the
                    // closing bracket for the attribute plus a new bracket, giving <tr
                    // data-row="row-32">.
                    rowId = $"row-{tableIndex}{rowIndex}";
                    attribute = $" data-row=\"{rowId}\">";
                    tokens[i] = token.Replace(">", attribute);
                }
            }
            else if (token.StartsWith("<td"))
            {
                cellIndex++;

                //Bypass Cells That were already stubbed out.
                if (token.Contains("data-row"))
                {
                    isTableCellInserted = false;
                }
                else
                {
                    isTableCellInserted = true;
                    // The first cell of that row becomes <td data-row="row-32"> followed by <p
                    // class="qlbt-cell-line" data-row="row-32" data-cell="cell-321">.
                    cellId = $"cell-{tableIndex}{rowIndex}{cellIndex}";
                    attribute = $" data-row=\"{rowId}\">";
                    token = token.Replace(">", attribute);
                    attribute = $"<p class=\"qlbt-cell-line\" data-row=\"{rowId}\" data-cell=\"{cellId}\">";
                    token += attribute;
                    tokens[i] = token;
                }
            }
            else if (token.StartsWith("</td"))
            {
                if (isTableCellInserted)
                {
                    // Only cells opened above receive "</p>", so cells already in the attributed
                    // form stay balanced.
                    tokens[i] = "</p>" + token;
                    isTableCellInserted = false;
                }
            }
            else if (token.StartsWith("</tr"))
            {
                cellIndex = 0;
            }
            else if (token.StartsWith("</table"))
            {
                rowIndex = 0;
                isTableContent = false;
            }
            else if (token.StartsWith("<h"))
            {
                if (isTableContent)
                {
                    tokens[i] = "<b>";
                }
            }
            else if (token.StartsWith("</h"))
            {
                if (isTableContent)
                {
                    tokens[i] = "</b>";
                }
            }
            else if (token.StartsWith("<div"))
            {
                tokens[i] = "";
            }
            else if (token.StartsWith("</div"))
            {
                tokens[i] = "";
            }
            else if (token.StartsWith("<ol"))
            {
                htmlListTypes.Insert(0, HTMLListType.Ordered);
            }
            else if (token.StartsWith("<ul"))
            {
                htmlListTypes.Insert(0, HTMLListType.Unordered);
                tokens[i] = "<ol data-list=\"unordered\">";
            }
            else if (token.StartsWith("<li"))
            {
                if (!token.Contains("data-list"))
                {
                    // Relies on an enclosing "<ol" or "<ul" having pushed an entry; the top of the
                    // stack decides the item's marker.
                    switch (htmlListTypes[0])
                    {
                        case HTMLListType.Ordered:
                            attribute = " data-list=\"ordered\">";
                            break;
                        case HTMLListType.Unordered:
                            attribute = " data-list=\"bullet\">";
                            break;
                    }
                    tokens[i] = token.Replace(">", attribute);
                }
            }
            else if (token.StartsWith("</ol"))
            {
                if (htmlListTypes.Count > 0)
                {
                    htmlListTypes.RemoveAt(0);
                }
            }
            else if (token.StartsWith("</ul"))
            {
                if (htmlListTypes.Count > 0)
                {
                    htmlListTypes.RemoveAt(0);
                }

                // Closing tags carry the same marker so RestoreHTML can turn them back into
                // "</ul>".
                tokens[i] = "</ol data-list=\"unordered\">";
            }
            else if ((token.Contains("\r") || token.Contains(carriageReturn)) && App.IsAndroidDevice)
            {
                // A token holding both CR and LF is handled only by this branch, so its line feed
                // is kept.
                token = token.Replace("\r", "");
                token = token.Replace(carriageReturn, "");
                tokens[i] = token;
            }
            else if ((token.Contains("\n") || token.Contains(lineFeed)) && App.IsAndroidDevice)
            {
                token = token.Replace("\n", "");
                token = token.Replace(lineFeed, "");
                // Since tokens begin at a line feed, "\nHello" becomes "<p>Hello</p>". A bare line
                // break becomes empty and vanishes when the tokens are joined.
                if (token != "") token = "<p>" + token + "</p>";
                tokens[i] = token;
            }
        }

        return DetokenizeHTML(tokens);
    }

    /// <summary>
    /// An ol tag carrying any data-list attribute, or followed by a bullet-marked token, becomes
    /// "&lt;ul&gt;". A closing ol carrying data-list, or preceded by a bullet-marked token, becomes
    /// "&lt;/ul&gt;". Table and item attributes stay.
    /// </summary>
    public static string RestoreHTML(string html)
    {
        string backslash = @"\";
        string lineFeed = backslash + "n";

        List<string> tokens = TokenizeHTML(html);

        for (int i = 0; i < tokens.Count; i++)
        {
            string token = tokens[i];

            if (token.StartsWith("<ol"))
            {
                string nextToken = (i < tokens.Count - 1) ? tokens[i + 1] : "";

                if (token.Contains("data-list"))
                {
                    tokens[i] = "<ul>";
                }
                else if (nextToken.Contains("data-list=\"bullet\""))
                {
                    tokens[i] = "<ul>";
                }
            }
            else if (token.StartsWith("</ol"))
            {
                string priorToken = (i > 0) ? tokens[i - 1] : "";

                if (token.Contains("data-list"))
                {
                    tokens[i] = "</ul>";
                }
                else if (priorToken.Contains("data-list=\"bullet\""))
                {
                    tokens[i] = "</ul>";
                }
            }
        }

        return DetokenizeHTML(tokens);
    }

    public static string JavascriptStringEncode(string text)
    {
        string backslash = @"\";
        // Backslashes are doubled first so the escapes added afterwards are not doubled again.
        string result = text.Replace(backslash, backslash + backslash);
        result = result.Replace("\r", backslash + "r");
        result = result.Replace("\n", backslash + "n");
        // Backticks become single quotes before quotes are escaped, so "it`s" ends up as it\'s.
        result = result.Replace("`", "'");
        result = result.Replace("'", backslash + "'");
        result = result.Replace("\"", backslash + "\"");

        return result;
    }

    public static string JavascriptStringDecode(string text)
    {
        string backslash = @"\";
        string result = text.Replace(@"\u003C", "<");
        result = result.Replace(@"\u003c", "<");
        result = result.Replace(@"\u003E", ">");
        result = result.Replace(@"\u003e", ">");
        result = result.Replace(backslash + "\'", "\'");
        result = result.Replace(backslash + "\"", "\"");
        result = result.Replace(backslash + "r", "\r");
        result = result.Replace(backslash + "n", "\n");

        return result;
    }

    public enum HTMLListType
    {
        None,
        Ordered,
        Unordered
    }
}
