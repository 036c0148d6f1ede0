/*
 * Answers to a save-data prompt: Yes, No or Cancel, with Invalid at zero.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum SaveDataResponse
{
    Invalid,
    Yes,
    No,
    Cancel,
}
