/*
 * Shows a popup for typing a category name and passes the outcome to a caller awaiting
 * GetResponse; the first button press completes that task with the typed text and Yes, or with
 * empty text and Cancel, then closes the popup.
 */
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.Views.TalkingPoints;

public partial class TalkingPointCategoryAddPopup_NoHierarchy : JettyPopupPage
{
    public TalkingPointCategoryAddPopup_NoHierarchy()
    {
        InitializeComponent();
    }

    TaskCompletionSource<PopupTextBoxResult> _tcs = new TaskCompletionSource<PopupTextBoxResult>();

    protected virtual void OnCancelButtonClicked(object sender, EventArgs args)
    {
        PopupTextBoxResult result = new PopupTextBoxResult { Text = string.Empty, UserSelectionResult = SaveDataResponse.Cancel };
        // TrySetResult fails after the first press, so a repeated tap neither changes the result
        // nor closes the popup again.
        if (_tcs.TrySetResult(result))
            CloseMe();
    }

    protected virtual void OnOkButtonClicked(object sender, EventArgs args)
    {
        PopupTextBoxResult result = new PopupTextBoxResult { Text = CategoryText.Text, UserSelectionResult = SaveDataResponse.Yes };
        if (_tcs.TrySetResult(result))
            CloseMe();
    }

    public Task<PopupTextBoxResult> GetResponse()
    {
        return _tcs.Task;
    }
}
