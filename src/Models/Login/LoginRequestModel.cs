/*
 * Holds the credentials a user enters for login, trimmed of surrounding whitespace, and passes
 * itself to AppSettings to start an attempt. For two known domain names it can also set the shared
 * access token from app constants.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Settings;

namespace Jetty_Mobile.Models.Login;

public class LoginRequestModel
{
    public string? Username
    {
        get;
        set;
    }
    public string? Password
    {
        get;
        set;
    }
    public string? DomainName
    {
        get;
        set;
    }

    /// <summary>
    /// Each argument must be non-null, because Trim is called on it.
    /// </summary>
    public LoginRequestModel(string username, string password, string domainName)
    {
        Username = username.Trim();
        Password = password.Trim();
        DomainName = domainName.Trim();
    }

    public void SetTestAccountAccessToken()
    {
        // Matching is exact and case-sensitive on the trimmed domain; any other domain leaves the
        // access token unchanged.
        switch (DomainName)
        {
            case "primary-service.example":
                Helpers.Settings.AppSettings.AccessToken = AppConstants.SystemAPIToken;
            break;
            case "sector-demo.example":
                Helpers.Settings.AppSettings.AccessToken = AppConstants.OilGasSystemAPIToken;
            break;
        }
    }

    public void StartLoginAttempt(bool isJWT=false)
    {
        AppSettings.StartLoginAttempt(this, isJWT);
    }
}
