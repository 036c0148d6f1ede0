/*
 * Outcomes of checking a login domain, as returned by ILoginService.ValidateLoginDomain.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum DomainValidationStatus
{
    Undefined,
    Valid,
    Invalid,
    NotJetty,
    Duplicate,
    SystemError,
    ServerUnreachable
}
