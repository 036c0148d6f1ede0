/*
 * Formats strings for display: a bullet glyph per nesting level, comma-separated substring search,
 * singular/plural wording, equality checks, length capping, and removal of line breaks and HTML.
 * ValueOrDefault chains the others in a fixed order: case conversion, then StripFormatting or
 * HtmlUtil.StripTags, then Summarize. DateTimeExtensions.AsTimeAgo relies on SingularOrPlural.
 */
using Microsoft.Maui.Controls;
using System.Globalization;

namespace Jetty_Mobile.Helpers.Utility
{
    public static class StringUtil
    {
        /// <summary>
        /// Levels 1 to 9 each get a different glyph; 0, negatives and anything above 9 get the
        /// level-1 bullet.
        /// </summary>
        public static string BulletForLevel(int level)
        {
            switch (level)
            {
                case 1:
                    return "•";
                case 2:
                    return "◦";
                case 3:
                    return "⁃";
                case 4:
                    return "○";
                case 5:
                    return "⦾";
                case 6:
                    return "⦿";
                case 7:
                    return "⁌";
                case 8:
                    return "⁍";
                case 9:
                    return "‣";
                default:
                    return "•";
            }
        }

        /// <summary>
        /// Returns true if any comma-separated piece occurs in text, case-sensitively. Pieces are
        /// not trimmed, so "a, b" looks for " b", and an empty piece (as in "a,") matches every
        /// non-empty text.
        /// </summary>
        public static bool Contains(string text, string pattern)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            var patternArray = pattern.Split(',');
            foreach (var item in patternArray)
            {
                if (text.Contains(item))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Exactly 1 selects the singular text; 0 and negatives take the plural, e.g. 0 with "{0}
        /// days ago" gives "0 days ago".
        /// </summary>
        public static string SingularOrPlural(int value, string singular, string plural)
        {
            if (value == 1)
            {
                return string.Format(singular, value);
            }
            else
            {
                return string.Format(plural, value);
            }
        }

        /// <summary>
        /// Two empty or null strings do not match. With ignoreCase, both sides are lowered using
        /// the current culture.
        /// </summary>
        public static bool Matches(string text, string pattern, bool ignoreCase = true)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(pattern))
                return false;

            if (ignoreCase)
            {
                return text.ToLower() == pattern.ToLower();
            }
            else
            {
                return text == pattern;
            }
        }

        /// <summary>
        /// maxLength 0 means no limit. A longer text is cut so that the result, ellipsis included,
        /// is exactly maxLength: "abcdefghij" with 8 gives "abcde...". Truncation needs maxLength
        /// of at least 3.
        /// </summary>
        public static string Summarize(string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }

            if (maxLength == 0 || text.Length <= maxLength)
            {
                return text;
            }

            return text.Substring(0, maxLength - 3) + "...";
        }

        public static string StripFormatting(string text, bool stripHTML = false)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }

            // we will put in some spaces into the text where appropriate for
            // text formatting tags, so stripping them later is not the
            // end of the text.
            var newText = text.Replace("\n", " ");
            newText = newText.Replace("\r", string.Empty);
            newText = newText.Replace("\t", " ");

            // Covers the closing tags h1 through h6.
            for (int i = 1; i < 7; i++)
            {
                newText = newText.Replace($"</h{i}>", " ");
            }

            newText = newText.Replace("</p>", " ");
            newText = newText.Replace("</td>", " ");
            newText = newText.Replace("</li>", " ");

            if (stripHTML)
            {
                newText = HtmlUtil.StripTags(newText);
            }

            return newText;
        }

        /// <summary>
        /// Empty or null input returns defaultValue as given, with no conversion or truncation.
        /// Otherwise the steps run in order (case change, stripping, then Summarize), so maxLength
        /// counts the final text. Title case uses en-US rules and falls back to the unchanged text
        /// if that throws.
        /// </summary>
        public static string ValueOrDefault(this string text, string defaultValue = "",
            StringCaseConversion conversion = StringCaseConversion.None, int maxLength = 0,
            bool stripFormatting = false, bool stripHTML = false)
        {
            string newText = "";
            
            if (string.IsNullOrEmpty(text))
                return defaultValue;

            switch (conversion)
            {
                case StringCaseConversion.ToUpperCase:
                    newText = text.ToUpper();
                    break;
                case StringCaseConversion.ToLowerCase:
                    newText = text.ToLower();
                    break;
                case StringCaseConversion.ToTitleCase:
                    try
                    {
                        TextInfo ti = new CultureInfo("en-US", false).TextInfo;
                        newText = ti.ToTitleCase(text);
                    }
                    catch
                    {
                        newText = text;
                    }
                    break;
                default:
                    newText = text;
                    break;
            }

            if (stripFormatting)
            {
                newText = StripFormatting(newText, stripHTML);
            }
            else if (stripHTML)
            {
                // HTML tags are removed here without the whitespace replacement that
                // StripFormatting does first.
                newText = HtmlUtil.StripTags(newText);
            }

            return Summarize(newText, maxLength);
        }

        public enum StringCaseConversion
        {
            None,
            ToLowerCase,
            ToUpperCase,
            ToTitleCase,
        }
    }
}
