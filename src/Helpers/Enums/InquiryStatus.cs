/*
 * Inquiry filter states: All, Open, OnHold and Closed, numbered from zero.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum InquiryStatus
{
    All,
    Open,
    OnHold,
    Closed,
}
