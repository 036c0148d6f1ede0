/*
 * Newsfeed media sources numbered from zero; with the Undefined members counted, TikTok is 14.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum NewsfeedMediaType
{
    Unknown,
    Twitter,
    Instagram,
    Facebook,
    Blogs,
    YouTube,
    Articles,
    Forum,
    Undefined01,
    Undefined02,
    Undefined03,
    Undefined04,
    Undefined05,
    Undefined06,
    TikTok,
    Undefined08
}
