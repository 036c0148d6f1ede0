/*
 * Kinds of message popup: information, exclamation, question, warning or error.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum MessagePopupType
{
    Information,
    Exclamation,
    Question,
    Warning,
    Error
}
