/*
 * Provides a JSON round-trip deep copy and a JSON-based equality test for objects.
 */
using Newtonsoft.Json;

namespace Jetty_Mobile.Helpers.Utility;

public static class JsonUtil
{
    /// <summary>
    /// Only members the serializer writes are copied, so JsonIgnore members come back at their
    /// defaults. The default settings preserve references, so a shared child stays shared in the
    /// copy. Passing jsonSettings replaces those settings entirely.
    /// </summary>
    public static T Clone<T>(this T source, Formatting formatting = Newtonsoft.Json.Formatting.Indented, JsonSerializerSettings jsonSettings = default) where T : class, new()
    {
        var settings = jsonSettings ?? new JsonSerializerSettings
        {
            PreserveReferencesHandling = PreserveReferencesHandling.Objects
        };
        var serializedSource = JsonConvert.SerializeObject(source, formatting, settings);
        return JsonConvert.DeserializeObject<T>(serializedSource);
    }

    public static bool IsEqual(object obj1, object obj2)
    {
        string originalString = string.Empty;
        string modifiedString = string.Empty;
        bool result = true;

        if (obj1 == obj2)
        {
            result = true;
        }
        else if (obj1 == null && obj2 == null)
        {
            result = true;
        }
        else if (obj1 == null && obj2 != null)
        {
            result = false;
        }
        else if (obj1 != null && obj2 == null)
        {
            result = false;
        }
        else if (obj1.GetType() != obj2.GetType())
        {
            result = false;
        }
        else
        {
            if (obj1 != null)
            {
                originalString = JsonConvert.SerializeObject(obj1);
            }
            if (obj2 != null)
            {
                modifiedString = JsonConvert.SerializeObject(obj2);
            }
            // Same-typed objects are equal when their JSON text matches, so two separate instances
            // with identical values compare equal.
            result = (originalString == modifiedString);
        }

        return result;
    }
}
