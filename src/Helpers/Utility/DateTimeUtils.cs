/*
 * Formats nullable and non-null DateTime values as display strings. The nullable overloads resolve
 * a value through ValueOrDefault and then call the extension overloads. Any formatting exception
 * is caught and replaced by the current date.
 */
namespace Jetty_Mobile.Helpers.Utility;

using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Helpers.Enums;

public static class DateTimeUtils
{
    /// <summary>
    /// Precedence is value, then defaultValue, then the current local time, so a call with both
    /// null still returns a usable date.
    /// </summary>
    public static DateTime ValueOrDefault(DateTime? value, DateTime? defaultValue = null)
    {
        if (!value.HasValue)
        {
            if (!defaultValue.HasValue)
            {
                return DateTime.Now;
            }
            else
            {
                return defaultValue.Value;
            }
        }
        else
        {
            return value.Value;
        }
    }

    public static string FormatDateTimeAsTimeElapsed(DateTime? value, DateTime? defaultValue = null)
    {
        var localValue = ValueOrDefault(value, defaultValue);
        return FormatDateTimeAsTimeElapsed(localValue);
    }

    public static string FormatDateTimeAsTimeElapsed(this DateTime value)
    {
        try
        {
            return value.AsTimeAgo();
        }
        catch
        {
            // If AsTimeAgo throws, this returns today's date, not the input's date.
            return DateTime.Now.ToString("MMMM dd, yyyy");
        }
    }

    public static string FormatDateTime(DateTime? value, DateTime? defaultValue = null)
    {
        var localValue = ValueOrDefault(value, defaultValue);
        return FormatDateTime(localValue);
    }

    public static string FormatDateTime(this DateTime value)
    {
        try
        {
            // Builds a string of the form "MMMM dd, yyyy - hh:mm tt" followed by a North American
            // time zone abbreviation.
            string result = value.ToString("MMMM dd, yyyy") + " - ";
            result += value.ToString("hh:mm tt");
            result += " " + value.ToTimeZoneAbbreviation(TimeZoneLocation.NorthAmerica);

            //If date time value is more than x days, show as time elapsed.
            var dateTimeDiff = DateTime.UtcNow.Subtract(value);

            // Values more than seven days old switch to the elapsed form: ten days back gives
            // TotalDays of about 10, so the built string is replaced. A future value gives a
            // negative difference and keeps the full form.
            if (dateTimeDiff.TotalDays > 7)
            {
                result = FormatDateTimeAsTimeElapsed(value);
            }

            return result;
        }
        catch
        {
            return DateTime.Now.ToString("MMMM dd, yyyy");
        }
    }

    public static string FormattedDate(DateTime? value, string defaultValue = "")
    {
        // A null input returns defaultValue, which is an empty string unless given; otherwise the
        // result is the long month-name date.
        if (!value.HasValue) return defaultValue;
        else
        {
            return (value.HasValue) ? value.GetValueOrDefault().ToString("MMMM dd, yyyy") : null;
        }
    }

    public static string FormattedTime(DateTime? value, string defaultValue = "")
    {
        // Same null rule as FormattedDate; the time uses a 12-hour clock with an AM/PM designator.
        if (!value.HasValue) return defaultValue;
        else
        {
            return (value.HasValue) ? value.GetValueOrDefault().ToString("hh:mm tt") : null;
        }
    }
}
