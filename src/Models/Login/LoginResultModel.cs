/*
 * Receives the login response, with lower-case property names that match its JSON fields. A null
 * or empty token marks the login as failed, and that flag is kept out of serialization.
 */
using Newtonsoft.Json;

namespace Jetty_Mobile.Models.Login;

public class LoginResultModel
{
    public int id
    {
        get;
        set;
    }
    public string? token
    {
        get;
        set;
    }

    [JsonIgnore()]
    public bool DidLoginFail => string.IsNullOrEmpty(token);

    public string? user_email
    {
        get;
        set;
    }
    public string? user_nicename
    {
        get;
        set;
    }
    public string? user_display_name
    {
        get;
        set;
    }
}
