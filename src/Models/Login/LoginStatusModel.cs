/*
 * Tracks the outcome of one login: a status, a localized message, the domain and the server's
 * result. The failure methods set the status and message, then report to AppSettings; the success
 * method sets only the status and passes the whole model to AppSettings.
 */
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Resources.Localization;

namespace Jetty_Mobile.Models.Login;

public class LoginStatusModel
{
    /// <summary>
    /// A missing result counts the same as a result without a token.
    /// </summary>
    public bool DidLoginFail => LoginResult == null || LoginResult.DidLoginFail;

    public string? DomainName
    {
        get;
        set;
    }
    public bool IsUserLoggedIn => Status == AuthStatus.Ok;
    public bool IsLegacyLogin
    {
        get;
        set;
    } = true;
    public LoginResultModel LoginResult
    {
        get;
        set;
    } = new LoginResultModel();
    public AuthStatus Status
    {
        get;
        set;
    } = AuthStatus.NothingDone;
    public string Message
    {
        get;
        set;
    } = AppStrings.NothingDone;

    public void LoginFailed()
    {
        Status = AuthStatus.NotAuthorized;
        Message = AppStrings.NotAuthorized;
        AppSettings.LoginFailed();
    }
    public void LoginError()
    {
        Status = AuthStatus.SystemError;
        Message = AppStrings.SystemError;
        AppSettings.LoginFailed();
    }
    /// <summary>
    /// Message keeps its current value; only the status changes before AppSettings is awaited.
    /// </summary>
    public async Task LoginSuccess()
    {
        Status = AuthStatus.Ok;
        await AppSettings.LoginSuccessful(this);
    }

    /// <summary>
    /// Builds a new instance on every read, so changing one copy never affects another.
    /// </summary>
    public static LoginStatusModel NotAuthorized => new LoginStatusModel
    {
        Status = AuthStatus.NotAuthorized,
        Message = AppStrings.NotAuthorized,
        LoginResult = new LoginResultModel()
    };
}
