/*
 * Toast message styles: Information, Warning or Error, numbered from zero.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum ToastStyle
{
    Information,
    Warning,
    Error
}
