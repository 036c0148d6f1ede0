/*
 * Pairs the text entered in a popup with the user's choice.
 */
namespace Jetty_Mobile.Models.Common;
using Jetty_Mobile.Helpers.Enums;

public class PopupTextBoxResult
{
    public string Text { get; set; }
    public SaveDataResponse UserSelectionResult { get; set; }
}
