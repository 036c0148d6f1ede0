/*
 * Builds request URLs from an endpoint template and an ordered list of parameters. The setter
 * methods URL-encode their values, then either update a named parameter or append a new one, and
 * return the instance so calls can be chained. GetURL adds nameless parameters as path segments
 * and then named ones with non-empty values as a query string. By default it then calls
 * ResetParameters, so only parameters that carry a default survive into the next request.
 */
using Jetty_Mobile.Helpers.Settings;

using System.Web;

namespace Jetty_Mobile.Helpers.APIEndpoints;

public class APIEndpoint
{
    #region Constructors

    public APIEndpoint() { }
    public APIEndpoint(string url) { Endpoint = url; }

    public APIEndpoint(string baseUrl, string url) { Endpoint = (baseUrl + "/" + url); }

    #endregion Constructors

    #region Properties

    #region Endpoint

    /// <summary>
    /// Each read replaces the [CurrentDomain] placeholder with AppSettings.CurrentDomain, so a
    /// domain change is picked up on the next read. The stored template keeps the placeholder.
    /// </summary>
    public string Endpoint
    {
        get { return _endpoint.Replace("[CurrentDomain]", AppSettings.CurrentDomain); }
        set { _endpoint = value; }
    }
    private string _endpoint = "";

    #endregion Endpoint

    #region Parameters

    public List<APIParameter> Parameters { get; set; } = new List<APIParameter>();

    #endregion Parameters

    #endregion Properties

    #region Private Functions

    /// <summary>
    /// Value and default are both URL-encoded before they are stored. An existing parameter with
    /// the same name that is not nameless is updated in place and keeps its position. Nameless
    /// parameters are never matched, so every nameless call appends a new entry.
    /// </summary>
    private void AddParameter(string name, string value, string defaultValue = "")
    {
        string newValue = HttpUtility.UrlEncode(value);
        string newDefault = HttpUtility.UrlEncode(defaultValue);

        foreach (APIParameter param in Parameters)
        {
            if (param.Name == name && !param.IsNameless)
            {
                param.Value = newValue;
                param.DefaultValue = newDefault;
                return;
            }
        }

        Parameters.Add(new APIParameter(name, newValue, newDefault));
    }

    #endregion Private Functions

    #region Public Functions

    /// <summary>
    /// Keeps only parameters with a non-empty default and restores each one's value to that
    /// default. Entries set through SetParam are dropped, and so are nameless ones, because their
    /// default is empty.
    /// </summary>
    public void ResetParameters()
    {
        List<APIParameter> params_to_keep = new List<APIParameter>();

        foreach (APIParameter param in Parameters)
        {
            if (!string.IsNullOrEmpty(param.DefaultValue))
            {
                param.Value = param.DefaultValue;
                params_to_keep.Add(param);
            }
        }

        Parameters = params_to_keep;
    }

    /// <summary>
    /// Nameless fragments are added first, in insertion order. For example, one nameless and two
    /// named parameters give Endpoint + "/" + nameless fragment + "?" + first fragment + "&amp;" +
    /// second fragment.
    /// </summary>
    public string GetURL(bool resetParameters = true)
    {
        string URL = Endpoint;

        bool first = true;

        foreach (APIParameter param in Parameters)
        {
            if (param.IsNameless)
            {
                URL += "/" + param.URLFragment;
            }
        }

        foreach (APIParameter param in Parameters)
        {
            if (!param.IsNameless)
            {
                // Named parameters with an empty value are left out of the query, including ones
                // blanked by RemoveParam.
                if (!string.IsNullOrEmpty(param.Value))
                {
                    if (first)
                    {
                        URL += "?" + param.URLFragment;
                        first = false;
                    }
                    else
                    {
                        URL += "&" + param.URLFragment;
                    }
                }
            }
        }

        // Pass false to keep one-shot parameters, for example to build the same URL again.
        if (resetParameters)
        {
            ResetParameters();
        }

        return URL;
    }

    /// <summary>
    /// Scans from the end and acts only on the last parameter with this name. If its value is empty
    /// the entry is removed. Otherwise the value is blanked and the default is kept, so GetURL
    /// omits it and the next ResetParameters restores it.
    /// </summary>
    public void RemoveParam(string name)
    {
        for (int i = Parameters.Count - 1; i >= 0; i--)
        {
            if (Parameters[i].Name == name)
            {
                if (string.IsNullOrEmpty(Parameters[i].Value))
                {
                    Parameters.RemoveAt(i);
                }
                else
                {
                    Parameters[i].Value = "";
                }
                return;
            }
        }
    }

    /// <summary>
    /// The value also serves as the default, so the parameter survives resets and appears in every
    /// URL until it is removed. The other overloads format through interpolation, which gives
    /// "True"/"False" for bool and current-culture text for double and float.
    /// </summary>
    public APIEndpoint SetDefaultParam(string name, string value)
    {
        AddParameter(name, value, value);
        return this;
    }

    public APIEndpoint SetDefaultParam(string name, bool value)
    {
        AddParameter(name, $"{value}", $"{value}");
        return this;
    }

    public APIEndpoint SetDefaultParam(string name, int value)
    {
        AddParameter(name, $"{value}", $"{value}");
        return this;
    }

    public APIEndpoint SetDefaultParam(string name, long value)
    {
        AddParameter(name, $"{value}", $"{value}");
        return this;
    }

    public APIEndpoint SetDefaultParam(string name, double value)
    {
        AddParameter(name, $"{value}", $"{value}");
        return this;
    }

    public APIEndpoint SetDefaultParam(string name, float value)
    {
        AddParameter(name, $"{value}", $"{value}");
        return this;
    }


    /// <summary>
    /// Null is ignored here and in the nullable overloads. Non-nullable overloads always append a
    /// segment, and the next reset removes it.
    /// </summary>
    public APIEndpoint SetNamelessParam(string value)
    {
        if (value != null)
        {
            AddParameter("", value, "");
        }
        return this;
    }

    public APIEndpoint SetNamelessParam(bool value)
    {
        AddParameter("", $"{value}", "");
        return this;
    }

    public APIEndpoint SetNamelessParam(bool? value)
    {
        if (value != null)
        {
            AddParameter("", $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetNamelessParam(int value)
    {
        AddParameter("", $"{value}", "");
        return this;
    }

    public APIEndpoint SetNamelessParam(int? value)
    {
        if (value != null)
        {
            AddParameter("", $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetNamelessParam(long value)
    {
        AddParameter("", $"{value}", "");
        return this;
    }

    public APIEndpoint SetNamelessParam(long? value)
    {
        if (value != null)
        {
            AddParameter("", $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetNamelessParam(double value)
    {
        AddParameter("", $"{value}", "");
        return this;
    }

    public APIEndpoint SetNamelessParam(double? value)
    {
        if (value != null)
        {
            AddParameter("", $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetNamelessParam(float value)
    {
        AddParameter("", $"{value}", "");
        return this;
    }

    public APIEndpoint SetNamelessParam(float? value)
    {
        if (value != null)
        {
            AddParameter("", $"{value}", "");
        }
        return this;
    }

    /// <summary>
    /// No default is stored, so the parameter is used once and then dropped by the next
    /// ResetParameters.
    /// </summary>
    public APIEndpoint SetParam(string name, string value)
    {
        AddParameter(name, value, "");
        return this;
    }
    public APIEndpoint SetParam(string name, bool value)
    {
        AddParameter(name, $"{value}", "");
        return this;
    }

    public APIEndpoint SetParam(string name, int value)
    {
        AddParameter(name, $"{value}", "");
        return this;
    }

    public APIEndpoint SetParam(string name, long value)
    {
        AddParameter(name, $"{value}", "");
        return this;
    }

    public APIEndpoint SetParam(string name, double value)
    {
        AddParameter(name, $"{value}", "");
        return this;
    }

    public APIEndpoint SetParam(string name, float value)
    {
        AddParameter(name, $"{value}", "");
        return this;
    }

    /// <summary>
    /// A null or empty value is skipped, and any entry already holding this name is left unchanged.
    /// </summary>
    public APIEndpoint SetNotEmptyParam(string name, string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            AddParameter(name, value, "");
        }
        return this;
    }

    /// <summary>
    /// The comparison is strict: value 5 with condition 5 adds nothing, while value 6 adds "6".
    /// </summary>
    public APIEndpoint SetGreaterThanParam(string name, int value, int condition)
    {
        if (value > condition)
        {
            AddParameter(name, $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetGreaterThanParam(string name, long value, long condition)
    {
        if (value > condition)
        {
            AddParameter(name, $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetGreaterThanParam(string name, double value, double condition)
    {
        if (value > condition)
        {
            AddParameter(name, $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetGreaterThanParam(string name, float value, float condition)
    {
        if (value > condition)
        {
            AddParameter(name, $"{value}", "");
        }
        return this;
    }

    /// <summary>
    /// When condition is false the list is unchanged, but this is still returned for chaining.
    /// </summary>
    public APIEndpoint SetParamIf(string name, string value, bool condition)
    {
        if (condition)
        {
            AddParameter(name, value, "");
        }
        return this;
    }
    public APIEndpoint SetParamIf(string name, bool value, bool condition)
    {
        if (condition)
        {
            AddParameter(name, $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetParamIf(string name, int value, bool condition)
    {
        if (condition)
        {
            AddParameter(name, $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetParamIf(string name, long value, bool condition)
    {
        if (condition)
        {
            AddParameter(name, $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetParamIf(string name, double value, bool condition)
    {
        if (condition)
        {
            AddParameter(name, $"{value}", "");
        }
        return this;
    }

    public APIEndpoint SetParamIf(string name, float value, bool condition)
    {
        if (condition)
        {
            AddParameter(name, $"{value}", "");
        }
        return this;
    }
    #endregion Public Functions
}
