/*
 * Newtonsoft.Json contract resolver that writes property names in lowercase with a dash before
 * each capital after the first letter. For example, "FirstName" becomes "first-name" and "URLPath"
 * becomes "u-r-l-path".
 */
using Newtonsoft.Json.Serialization;

namespace Jetty_Mobile.Helpers.JSON
{
    class DashContractResolver : DefaultContractResolver
    {
        protected override string ResolvePropertyName(string propertyName)
        {
            // Counting the capitals after the first character sizes the buffer exactly, one extra
            // char per dash.
            var dashCount = System.Linq.Enumerable.Count(propertyName.Skip(1), char.IsUpper);
            var chars = new char[propertyName.Length + dashCount];
            chars[0] = char.ToLowerInvariant(propertyName[0]);
            var i = 1;

            for (var j = 1; j < propertyName.Length; j++)
            {
                if (char.IsUpper(propertyName[j]))
                {
                    chars[i++] = '-';
                    chars[i++] = char.ToLowerInvariant(propertyName[j]);
                }
                else
                {
                    chars[i++] = propertyName[j];
                }
            }

            return new string(chars, 0, i);
        }
    }

}
