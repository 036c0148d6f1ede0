/*
 * Authenticates a user against the login endpoint, asks the server whether the current session
 * token is still accepted, and checks a domain string against a pattern. Each public method
 * catches every exception, logs it through ErrLog and returns a failure value instead of throwing,
 * so callers only need to inspect the returned status. Both login methods post the same multipart
 * username and password form and pass the response to the status model, which then runs either its
 * failure or its success handling. ValidateTokenResult is the shape the token check's reply is
 * read into.
 */
using System.Text.RegularExpressions;

using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Login;
using Jetty_Mobile.Helpers.Enums;
using Newtonsoft.Json;

namespace Jetty_Mobile.Services.Login
{
    public class LoginService : BaseService, ILoginService
    {


        public async Task<LoginStatusModel> Login(LoginRequestModel loginRequest)
        {
            // Starts as NotAuthorized, so an exception thrown before a response arrives still
            // returns this status, marked by LoginError.
            LoginStatusModel loginStatus = LoginStatusModel.NotAuthorized;

            try
            {
                loginRequest.StartLoginAttempt(false);

                string loginUrl = ServiceEndpointUrls.UserLogin.GetURL(true);

                // Credentials are sent as two plain string parts named username and password.
                MultipartFormDataContent formContent = new MultipartFormDataContent()
                {
                  { new StringContent(loginRequest.Username), "username" },
                  { new StringContent(loginRequest.Password), "password" }
                };

                loginStatus.LoginResult = await _httpRequester.PostAsyncWithCustomResult<LoginResultModel>(loginUrl, formContent);

                // The branch is taken only after LoginResult has been stored on the status object;
                // the success path is awaited, the failure path is not.
                if (loginStatus.DidLoginFail)
                {
                    loginStatus.LoginFailed();
                }
                else
                {
                    await loginStatus.LoginSuccess();
                }

            }
            catch (Exception ex)
            {
                loginStatus.LoginError();
                ErrLog.Log(ex);
            }

            return loginStatus;
        }


        /// <summary>
        /// Runs the same steps as Login, with the same URL, the same form and the same result
        /// handling.
        /// </summary>
        public async Task<LoginStatusModel> LoginQueryString(LoginRequestModel loginRequest)
        {
            LoginStatusModel loginStatus = LoginStatusModel.NotAuthorized;

            try
            {
                loginRequest.StartLoginAttempt(false);

                string loginUrl = ServiceEndpointUrls.UserLogin.GetURL(true);

                MultipartFormDataContent formContent = new MultipartFormDataContent()
                {
                  { new StringContent(loginRequest.Username), "username" },
                  { new StringContent(loginRequest.Password), "password" }
                };

                loginStatus.LoginResult = await _httpRequester.PostAsyncWithCustomResult<LoginResultModel>(loginUrl, formContent);

                if (loginStatus.DidLoginFail)
                {
                    loginStatus.LoginFailed();
                }
                else
                {
                    await loginStatus.LoginSuccess();
                }

            }
            catch (Exception ex)
            {
                loginStatus.LoginError();
                ErrLog.Log(ex);
            }

            return loginStatus;
        }

        public async Task<bool> IsSessionTokenValid()
        {
            bool isvalid = false;

            string url = ServiceEndpointUrls.ValidateLoginToken.GetURL(true);

            try
            {
                // Posts with no content; a null reply is treated as an invalid token.
                ValidateTokenResult validateResult = await _httpRequester.PostAsyncWithCustomContentResult<ValidateTokenResult>(url, null, null);

                if (validateResult == null)
                {
                    isvalid = false;
                }
                else
                {
                    // Valid only when the returned code equals the configured message; a null code
                    // makes Equals return false.
                    isvalid = AppConstants.LoginValidTokenMessage.Equals(validateResult.code);
                }

            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                isvalid = false;
            }

            return isvalid;
        }

        public async Task<DomainValidationStatus> ValidateLoginDomain(string domainName)
        {
            DomainValidationStatus status = DomainValidationStatus.Invalid;

            try
            {
                // The pattern is not anchored, so a match anywhere in the string passes. For "my
                // example.com", the substring "example.com" matches (seven name characters, then
                // ".com"). "localhost" has no dot followed by letters, so it stays Invalid.
                string pattern = @"[a-zA-Z0-9@:%._\+~#?&//=]{2,256}\.[a-z]{2,6}\b([-a-zA-Z0-9@:%._\+~#?&//=]*)";

                // A null domainName throws ArgumentNullException, and input that takes longer than
                // 250 ms throws RegexMatchTimeoutException; both end as SystemError.
                bool isValid = Regex.IsMatch(domainName, pattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));

                if (isValid)
                {
                    await Task.Delay(1);
                    // This line is reached only when isValid is true, so it yields Valid; strings
                    // that do not match keep Invalid.
                    status = await Task.Run(() => isValid ? DomainValidationStatus.Valid : DomainValidationStatus.ServerUnreachable);
                }
            }
            catch (Exception ex)
            {
                status = DomainValidationStatus.SystemError;
                ErrLog.Log(ex);
            }

            return status;

        }


    }


    /// <summary>
    /// The token check's reply; IsSessionTokenValid reads only its code.
    /// </summary>
    public class ValidateTokenResult
    {
        public string? code { get; set; }
        public string? message { get; set; }
        public object? data { get; set; }
    }
}
