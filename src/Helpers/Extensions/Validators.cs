using System.Globalization;
using System.Text.RegularExpressions;

namespace Jetty_Mobile.Helpers.Utility
{
    /// <summary>
    /// Class to validate content for content types
    /// </summary>
    public static class Validators
    {
        /// <summary>
        /// Validates whether an email address is correct
        /// </summary>
        /// <param name="email">The email address to validate</param>
        /// <returns>Returns true is valid, false if invalid format</returns>
        public static bool IsValidEmail(this string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;

            // Normalize the domain
            try
            {
                email = Regex.Replace(email, @"(@)(.+)$", DomainMapper, RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            // Examines the domain part of the email and normalizes it.
            static string DomainMapper(Match match)
            {
                // Use IdnMapping class to convert Unicode domain names.
                var idn = new IdnMapping();

                // Pull out and process domain name (throws ArgumentException on invalid)
                var domainName = idn.GetAscii(match.Groups[2].Value);

                return match.Groups[1].Value + domainName;
            }

            try
            {
                return Regex.IsMatch(email,
                    @"^[^@\s]+@[^@\s]+\.[^@\s]+$",
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        public static bool IsValidPhoneNumber(this string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
                return false;

            try
            { // USA
                //(333) 333-3333
                bool phoneNumberRegexUSA =
                    Regex.IsMatch(phoneNumber, @"^(?:\+1)?\s?\(?\d{3}\)?[-.\s]?\d{3}[-.\s]?\d{4}$",
                        RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
                //https://regex101.com/library/thC4lT
                bool phoneRegex = Regex.IsMatch(phoneNumber,
                    @"^((\+\d{1,3}(-| )?\(?\d\)?(-| )?\d{1,5})|(\(?\d{2,6}\)?))(-| )?(\d{3,4})(-| )?(\d{4})(( x| ext)\d{1,5}){0,1}$",
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));

                return phoneNumberRegexUSA || phoneRegex;
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
