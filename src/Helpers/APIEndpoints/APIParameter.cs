/*
 * Represents one URL parameter and renders it as a fragment: name=value, or just the value when
 * the name is null or empty.
 */
namespace Jetty_Mobile.Helpers.APIEndpoints
{
    public class APIParameter
    {
        public APIParameter() { }

        public APIParameter(string name, string value, string defaultValue = "")
        {
            Name = name;
            Value = value;
            DefaultValue = defaultValue;
        }

        public string Name { get; set; } = "";
        public string Value { get; set; } = "";
        public string DefaultValue { get; set; } = "";

        public bool IsNameless => string.IsNullOrEmpty(Name);

        public string URLFragment
        {
            get
            {
                // Name "page" with Value "2" gives "page=2", and an empty Name gives "2". Value is
                // not escaped, and DefaultValue plays no part here.
                if (IsNameless)
                    return Value;
                else
                    return Name + "=" + Value;
            }
        }
    }
}
