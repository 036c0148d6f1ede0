/*
 * Checks the session token, logs in from a request model directly or by query string, and
 * validates a domain name.
 */
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Models.Login;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.Login;

public interface ILoginService
{
    Task<bool> IsSessionTokenValid();

    Task<LoginStatusModel> Login(LoginRequestModel loginRequest);

    Task<LoginStatusModel> LoginQueryString(LoginRequestModel loginRequest);

    Task<DomainValidationStatus> ValidateLoginDomain(string domainName);
}
