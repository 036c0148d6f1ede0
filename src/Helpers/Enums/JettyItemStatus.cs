/*
 * Item statuses written in lowercase; @private escapes the C# keyword, so the member's name is
 * private.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum JettyItemStatus
{
    needs_approval,
    sent,
    publish,
    future,
    draft,
    pending,
    @private,
    trash,
    auto_draft,
    inherit,
    request_pending,
    request_confirmed,
    request_failed,
    request_completed,
    any,
}
