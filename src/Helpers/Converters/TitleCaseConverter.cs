/*
 * Converts a bound value to title case for display, using the binding's culture or, when none is
 * given, the current culture.
 */
using System.Globalization;

namespace Jetty_Mobile.Helpers.Converters
{
    /// <summary>
    /// Shows a bound text in title case ("response sent" -> "Response Sent").
    /// </summary>
    public class TitleCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value?.ToString();

            // Null becomes a null string and is returned as is, so the label stays empty instead
            // of showing text.
            if (string.IsNullOrEmpty(text))
                return text;

            // ToTitleCase leaves words that are all capitals unchanged: "NEW post" -> "NEW Post".
            return (culture ?? CultureInfo.CurrentCulture).TextInfo.ToTitleCase(text);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The displayed text is passed back unchanged, so a two-way binding would store the
            // title-cased form.
            return value;
        }
    }
}
