/*
 * Popup button choices: None, Cancel, or one of six numbered options.
 */
namespace Jetty_Mobile.Helpers.Enums;
public enum PopupOption
{
    None,
    Cancel,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6,
}
