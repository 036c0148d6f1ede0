/*
 * Converts DateTime values for display and transport: a region-aware short label for the value's
 * UTC offset, a relative English phrase for elapsed time, and conversions to and from Unix
 * seconds. ToTimeZoneAbbreviation reads the offset as text and looks it up in a two-level switch,
 * keyed first by offset and then by TimeZoneLocation. When that lookup finds no label, it falls
 * back to the offset prefixed with "UTC". AsTimeAgo picks a unit by thresholds and hands the count
 * and wording to StringUtil.SingularOrPlural. ToDateTime and ToUnixTimeSeconds share the UTC epoch
 * field, and the two Remake overloads rebuild a value by formatting it to text and parsing it
 * back.
 */
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.Utility;

namespace Jetty_Mobile.Helpers.Extensions
{
    public static class DateTimeExtensions
    {

        /// <summary>
        /// Unix epoch with Kind Utc, shared by ToDateTime and ToUnixTimeSeconds. The Utc kind is
        /// what lets ToLocalTime shift the sum into the device zone, and it makes the subtraction
        /// in ToUnixTimeSeconds compare two UTC values.
        /// </summary>
        private static DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Returns a short label for the value's UTC offset as seen from the given region, which
        /// defaults to NorthAmerica. The result is either an abbreviation from the table below or,
        /// when the offset/region pair has no entry, the offset itself prefixed with "UTC", e.g.
        /// "UTC+05:30". Labels are not unique per offset: "AST" comes from -04:00 and from +03:00,
        /// and "CST" from -06:00 and from +08:00, so a label cannot be turned back into an offset.
        /// </summary>
        public static string ToTimeZoneAbbreviation(this DateTime dateTime, TimeZoneLocation location = TimeZoneLocation.NorthAmerica)
        {
            // The "zzz" specifier yields a signed hours:minutes offset such as "-05:00". For a
            // Utc-kind value it is "+00:00"; otherwise it is the device zone's offset at that
            // instant, so one region can get different labels on either side of a daylight-saving
            // change.
            var abbr = dateTime.ToString("zzz");

            // The outer case matches the exact offset text and the inner case matches the region.
            // Any pair without an assignment leaves abbr as the raw offset, including inner cases
            // that only break (such as Pacific under "-03:00"). The sign check after the switch
            // turns that raw offset into a "UTC" label, and offsets with no outer case at all take
            // the same path.
            switch (abbr)
            {
                // With offset "+00:00", only the regions listed here get a label; any other
                // region, e.g. Asia, keeps "+00:00" and ends up as "UTC+00:00".
                case "+00:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Atlantic:
                            abbr = "AZOST";
                            break;
                        case TimeZoneLocation.Africa:
                            abbr = "GMT";
                            break;
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "GMT";
                            break;
                        case TimeZoneLocation.Europe:
                            abbr = "GMT";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "GMT";
                            break;
                        // Military letters cover every whole-hour offset from -12:00 to +12:00, a
                        // different letter for each hour. Fractional offsets, +13:00 and +14:00
                        // have no Military entry, so for this region they return the "UTC" form.
                        case TimeZoneLocation.Military:
                            abbr = "Z";
                            break;
                    }
                    break;

                case "-01:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Atlantic:
                            abbr = "AZOT";
                            break;
                        case TimeZoneLocation.Africa:
                            abbr = "CVT";
                            break;
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "EGT";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "N";
                            break;
                    }
                    break;

                case "+01:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Military:
                            abbr = "A";
                            break;
                        case TimeZoneLocation.Europe:
                            abbr = "CET";
                            break;
                        case TimeZoneLocation.Africa:
                            abbr = "CET";
                            break;
                    }
                    break;

                case "-02:00":
                    switch (location)
                    {
                        case TimeZoneLocation.SouthAmerica:
                            abbr = "BRST";
                            break;
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "PMDT";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "O";
                            break;
                    }
                    break;

                // This and the other half- or quarter-hour offsets map only one or two regions
                // each; every other region gets the fallback, e.g. "-02:30" with Europe becomes
                // "UTC-02:30".
                case "-02:30":
                    switch (location)
                    {
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "NDT";
                            break;
                    }
                    break;

                case "+02:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Military:
                            abbr = "B";
                            break;
                        case TimeZoneLocation.Africa:
                            abbr = "CAT";
                            break;
                        case TimeZoneLocation.Europe:
                            abbr = "EET";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "CEST";
                            break;
                        // Asia at +02:00 gives "IST", the same text that Asia at +05:30 gives.
                        case TimeZoneLocation.Asia:
                            abbr = "IST";
                            break;
                    }
                    break;

                case "-03:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Atlantic:
                            abbr = "ADT";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "ROTT";
                            break;
                        case TimeZoneLocation.SouthAmerica:
                            abbr = "AMST";
                            break;
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "PMST";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "P";
                            break;
                        // Pacific is listed with no assignment, so "-03:00" with Pacific returns
                        // "UTC-03:00", exactly as an unlisted region would.
                        case TimeZoneLocation.Pacific:
                            break;
                    }
                    break;

                case "-03:30":
                    switch (location)
                    {
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "NST";
                            break;
                    }
                    break;

                case "+03:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "AST";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "SYOT";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "C";
                            break;
                        case TimeZoneLocation.IndianOcean:
                            abbr = "EAT";
                            break;
                        case TimeZoneLocation.Europe:
                            abbr = "EEST";
                            break;
                    }
                    break;

                case "+03:30":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "IRST";
                            break;
                    }
                    break;

                // At -04:00, Atlantic and NorthAmerica both give "AST".
                case "-04:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Atlantic:
                            abbr = "AST";
                            break;
                        case TimeZoneLocation.Caribbean:
                            abbr = "CDT";
                            break;
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "AST";
                            break;
                        case TimeZoneLocation.SouthAmerica:
                            abbr = "AMT";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "Q";
                            break;
                        case TimeZoneLocation.Pacific:
                            break;
                    }
                    break;

                case "+04:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            // Asia at +04:00 gives "ADT", the same text as Atlantic at -03:00.
                            abbr = "ADT";
                            break;
                        case TimeZoneLocation.Africa:
                            abbr = "MUT";
                            break;
                        case TimeZoneLocation.Europe:
                            abbr = "MSD";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "D";
                            break;
                    }
                    break;

                case "+04:30":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "AFT";
                            break;
                    }
                    break;

                // NorthAmerica and CentralAmerica both give "EST" at -05:00.
                case "-05:00":
                    switch (location)
                    {
                        case TimeZoneLocation.SouthAmerica:
                            abbr = "PET";
                            break;
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "EST";
                            break;
                        case TimeZoneLocation.CentralAmerica:
                            abbr = "EST";
                            break;
                        case TimeZoneLocation.Caribbean:
                            abbr = "CIST";
                            break;
                        case TimeZoneLocation.Pacific:
                            abbr = "EASST";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "R";
                            break;
                    }
                    break;

                case "+05:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "PKT";
                            break;
                        case TimeZoneLocation.IndianOcean:
                            abbr = "TFT";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "E";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "MAWT";
                            break;
                    }
                    break;

                case "+05:30":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "IST";
                            break;
                    }
                    break;

                case "+05:45":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "NPT";
                            break;
                    }
                    break;

                case "-06:00":
                    switch (location)
                    {
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "CST";
                            break;
                        case TimeZoneLocation.Pacific:
                            abbr = "EAST";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "S";
                            break;
                    }
                    break;

                case "+06:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "ALMT";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "VOST";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "F";
                            break;
                        case TimeZoneLocation.IndianOcean:
                            abbr = "IOT";
                            break;
                    }
                    break;

                case "+06:30":
                    switch (location)
                    {
                        case TimeZoneLocation.IndianOcean:
                            abbr = "CCT";
                            break;
                        case TimeZoneLocation.Asia:
                            abbr = "MMT";
                            break;
                    }
                    break;

                case "-07:00":
                    switch (location)
                    {
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "MST";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "T";
                            break;
                    }
                    break;

                case "+07:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Australia:
                            abbr = "CXT";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "DAVT";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "G";
                            break;
                        case TimeZoneLocation.Asia:
                            abbr = "ICT";
                            break;
                        // Atlantic only breaks here, as it also does at +08:00, +10:00 and +12:00,
                        // so those pairs return the "UTC" form.
                        case TimeZoneLocation.Atlantic:
                            break;
                    }
                    break;

                // NorthAmerica and Pacific both give "PST" at -08:00.
                case "-08:00":
                    switch (location)
                    {
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "PST";
                            break;
                        case TimeZoneLocation.Pacific:
                            abbr = "PST";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "U";
                            break;
                    }
                    break;

                case "+08:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Australia:
                            abbr = "AWST";
                            break;
                        case TimeZoneLocation.Asia:
                            abbr = "CST";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "CAST";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "H";
                            break;
                        case TimeZoneLocation.Atlantic:
                            break;
                    }
                    break;

                case "+08:30":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "PYT";
                            break;
                    }
                    break;

                case "+08:45":
                    switch (location)
                    {
                        case TimeZoneLocation.Australia:
                            abbr = "ACWST";
                            break;
                    }
                    break;

                case "-09:00":
                    switch (location)
                    {
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "AKDT";
                            break;
                        case TimeZoneLocation.Pacific:
                            abbr = "GAMT";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "V";
                            break;
                    }
                    break;

                case "-09:30":
                    switch (location)
                    {
                        case TimeZoneLocation.Pacific:
                            abbr = "MART";
                            break;
                    }
                    break;

                case "+09:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "JST";
                            break;
                        case TimeZoneLocation.Australia:
                            abbr = "AWDT";
                            break;
                        case TimeZoneLocation.Pacific:
                            abbr = "PWT";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "I";
                            break;
                    }
                    break;

                case "+09:30":
                    switch (location)
                    {
                        case TimeZoneLocation.Australia:
                            abbr = "ACST";
                            break;
                    }
                    break;

                case "-10:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Pacific:
                            abbr = "CKT";
                            break;
                        case TimeZoneLocation.NorthAmerica:
                            abbr = "HST";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "W";
                            break;
                    }
                    break;

                case "+10:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "YAKST";
                            break;
                        case TimeZoneLocation.Australia:
                            abbr = "ACDT";
                            break;
                        case TimeZoneLocation.Pacific:
                            abbr = "PGT";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "DDUT";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "K";
                            break;
                        case TimeZoneLocation.Atlantic:
                            break;
                    }
                    break;

                case "+10:30":
                    switch (location)
                    {
                        // Australia gets "ACDT" at both +10:00 and +10:30, so the two offsets look
                        // the same in the output.
                        case TimeZoneLocation.Australia:
                            abbr = "ACDT";
                            break;
                    }
                    break;

                case "-11:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Pacific:
                            abbr = "SST";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "X";
                            break;
                    }
                    break;

                case "+11:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Australia:
                            abbr = "AEDT";
                            break;
                        case TimeZoneLocation.Pacific:
                            abbr = "BST";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "L";
                            break;
                        case TimeZoneLocation.Asia:
                            abbr = "MAGT";
                            break;
                    }
                    break;

                // -12:00 is the lowest offset with a case; any offset text not listed in this
                // switch keeps its raw form and gets the "UTC" prefix.
                case "-12:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Pacific:
                            abbr = "AoE";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "Y";
                            break;
                    }
                    break;

                case "+12:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Asia:
                            abbr = "ANAST";
                            break;
                        case TimeZoneLocation.Australia:
                            abbr = "NFDT";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "NZST";
                            break;
                        case TimeZoneLocation.Pacific:
                            abbr = "FJT";
                            break;
                        case TimeZoneLocation.Military:
                            abbr = "M";
                            break;
                        case TimeZoneLocation.Atlantic:
                            break;
                    }
                    break;

                case "+12:45":
                    switch (location)
                    {
                        case TimeZoneLocation.Pacific:
                            abbr = "CHAST";
                            break;
                    }
                    break;

                case "+13:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Pacific:
                            abbr = "FJST";
                            break;
                        case TimeZoneLocation.Antarctica:
                            abbr = "NZDT";
                            break;
                    }
                    break;

                case "+13:45":
                    switch (location)
                    {
                        case TimeZoneLocation.Pacific:
                            abbr = "CHADT";
                            break;
                    }
                    break;

                // +14:00 is the highest offset with a case; any region other than Pacific here
                // returns "UTC+14:00".
                case "+14:00":
                    switch (location)
                    {
                        case TimeZoneLocation.Pacific:
                            abbr = "LINT";
                            break;
                    }
                    break;
            }

            // No label in the table contains a sign, so only unmatched offsets still have one and
            // get the prefix; a matched label such as "EST" is returned untouched.
            if (abbr.Contains('+') || abbr.Contains("-"))
            {
                abbr = $"UTC{abbr}";
            }

            return abbr;
        }
        /// <summary>
        /// Describes how long ago the value was, measured from its ticks to DateTime.UtcNow's
        /// ticks. DateTime subtraction does not look at Kind, so a local-kind input is read as if
        /// it were UTC. Each branch passes one whole-number component of the span to
        /// StringUtil.SingularOrPlural, which picks the singular text for exactly 1 and otherwise
        /// formats the count into the plural text.
        /// </summary>
        public static string AsTimeAgo(this DateTime dateTime)
        {
            string result = string.Empty;
            var timeSpan = DateTime.UtcNow.Subtract(dateTime);

            // Anything up to ten seconds, and any future value (a negative span), reads as "just
            // now".
            if (timeSpan.TotalSeconds <= 10)
            {
                result = "just now";
            }
            else if (timeSpan.TotalSeconds < 60)
            {
                // Here the span is between 10 and 60 seconds, so Seconds is 10 to 59, e.g. 42.7 s
                // gives "42 seconds ago".
                result = StringUtil.SingularOrPlural(timeSpan.Seconds, "a second ago", "{0} seconds ago");
            }
            else if (timeSpan.TotalMinutes < 60)
            {
                // Minutes is truncated: 90 s is 1.5 minutes, so Minutes is 1 and the text is "a
                // minute ago".
                result = StringUtil.SingularOrPlural(timeSpan.Minutes, "a minute ago", "{0} minutes ago");
            }
            else if (timeSpan.TotalHours < 24)
            {
                // Hours is 1 to 23, e.g. 5 h 59 min reads "5 hours ago".
                result = StringUtil.SingularOrPlural(timeSpan.Hours, "an hour ago", "{0} hours ago");
            }
            else if (timeSpan.TotalDays < 30)
            {
                // Days is 1 to 29, since spans under 24 hours are caught above.
                result = StringUtil.SingularOrPlural(timeSpan.Days, "a day ago", "{0} days ago");
            }
            else if (timeSpan.TotalDays < 365)
            {
                // Months are counted in 30-day blocks with integer division: 45 days gives 1 ("a
                // month ago"), and 364 days gives 12 ("12 months ago").
                result = StringUtil.SingularOrPlural((timeSpan.Days / 30), "a month ago", "{0} months ago");
            }
            else if (timeSpan.TotalDays >= 365)
            {
                // Years are 365-day blocks, e.g. 800 days gives 2. This condition always holds
                // once reached, so every span gets a phrase.
                result = StringUtil.SingularOrPlural((timeSpan.Days / 365), "a year ago", "{0} years ago");
            }

            return result;
        }

        /// <summary>
        /// Treats the number as seconds after the UTC epoch and returns the device-local time of
        /// that instant with Kind Local. For example, 0 in a zone at UTC-05:00 gives 19:00 on the
        /// evening before the epoch. Negative values reach back before the epoch, and a result
        /// outside the DateTime range makes AddSeconds throw.
        /// </summary>
        public static DateTime ToDateTime(this long unixTimeStamp)
        {

            return _unixEpoch.AddSeconds(unixTimeStamp).ToLocalTime();

        }

        /// <summary>
        /// Inverse of ToDateTime. ToUniversalTime converts Local and Unspecified values from the
        /// device zone before the epoch is subtracted, while Utc values stay as they are.
        /// Convert.ToInt64 rounds fractional seconds to the nearest whole number, with halves going
        /// to even, so 1.5 s gives 2 and 2.5 s also gives 2. A round trip through ToDateTime
        /// therefore loses sub-second detail and comes back as Local.
        /// </summary>
        public static long ToUnixTimeSeconds(this DateTime dateTime)
        {

            return Convert.ToInt64((dateTime.ToUniversalTime() - _unixEpoch).TotalSeconds);

        }

        /// <summary>
        /// Rebuilds the value by printing its date and time of day, then parsing that text with the
        /// current culture. When parsing succeeds the result has Kind Unspecified, since the text
        /// carries no zone; when it fails, the input is returned unchanged.
        /// </summary>
        public static DateTime Remake(this DateTime dateTime)
        {
            // In a custom format, "/" is the culture's date separator. TimeSpan.ToString gives
            // hh:mm:ss and adds a seven-digit fraction only when the time has sub-second ticks.
            string format = dateTime.ToString("yyyy/MM/dd") + " " + dateTime.TimeOfDay.ToString();
            DateTime tempDateTime;
            if (DateTime.TryParse(format, out tempDateTime))
            {
                dateTime = tempDateTime;
            }
            return dateTime;
        }

        /// <summary>
        /// Nullable form of the same steps: null is passed straight back, and a failed parse
        /// returns the original value.
        /// </summary>
        public static DateTime? Remake(this DateTime? dateTime)
        {
            if (dateTime != null)
            {
                string format = dateTime.Value.ToString("yyyy/MM/dd") + " " + dateTime.Value.TimeOfDay.ToString();
                DateTime tempDateTime;
                if (DateTime.TryParse(format, out tempDateTime))
                {
                    dateTime = tempDateTime;
                }
            }
            return dateTime;
        }
    }
}
