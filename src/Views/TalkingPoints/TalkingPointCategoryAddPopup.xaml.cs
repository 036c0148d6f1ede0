/*
 * Lets the user create a new category, optionally under a parent, using the view model of the
 * calling popup. GetResponse returns the task of a single TaskCompletionSource. Both OK and Cancel
 * try to complete it, and only the attempt that succeeds closes the popup, so the first answer
 * wins.
 */
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.TalkingPoints;
using Microsoft.Maui.Layouts;
using Mopups.Interfaces;
using System.Threading.Tasks;

namespace Jetty_Mobile.Views.TalkingPoints;

public partial class TalkingPointCategoryAddPopup : JettyPopupPage
{
    TalkingPointCategorySelectionPopupViewModel _viewModel;

    /// <summary>
    /// Without arguments, the popup works on a new view model of its own.
    /// </summary>
    public TalkingPointCategoryAddPopup()
        : this( new())
    {
        
    }

    /// <summary>
    /// Each instance gets one source, so it can complete only once.
    /// </summary>
    TaskCompletionSource<PopupTextBoxResult> _tcs = new TaskCompletionSource<PopupTextBoxResult>();

    public TalkingPointCategoryAddPopup(TalkingPointCategorySelectionPopupViewModel scrViewModel)
    {
        _viewModel = scrViewModel;
        
        InitializeComponent();
        BindingContext = _viewModel;
    }

    protected virtual void OnCancelButtonClicked(object sender, EventArgs args)
    {
        PopupTextBoxResult thisResult = new PopupTextBoxResult
        {
            Text = string.Empty,
            UserSelectionResult = SaveDataResponse.Cancel
        };
        if (_tcs.TrySetResult(thisResult))
            CloseMe();
    }

    protected async void OnOkButtonClicked(object sender, EventArgs args)
    {
        await ShowPleaseWait("TalkingPointCategoryAddPopup OnOkButtonClicked");
        // With no parent selected, a new CategoryModel stands in, and its default id is passed as
        // the parent.
        CategoryModel selectedParent = ParentCategory.SelectedItem == null ? new () : (CategoryModel)ParentCategory.SelectedItem;
        string newCategoryText = CategoryText.Text;

        string saveResult = await _viewModel.SaveNewCategory(newCategoryText, selectedParent.id);
        PopupTextBoxResult thisResult;

        // Maps the view model's string to a result. SaveData_Ok gives Yes. SaveData_NotAllowed
        // gives Invalid with that text. Any other string gives Invalid with the unknown-error
        // text.
        if (saveResult.Equals(AppStrings.SaveData_Ok))
            thisResult = new PopupTextBoxResult
            {
                Text = AppStrings.SaveData_Ok,
                UserSelectionResult = SaveDataResponse.Yes
            };
        else if (saveResult.Equals(AppStrings.SaveData_NotAllowed))
            thisResult = new PopupTextBoxResult
            {
                Text = AppStrings.SaveData_NotAllowed,
                UserSelectionResult = SaveDataResponse.Invalid
            };
        else
            thisResult = new PopupTextBoxResult
            {
                Text = AppStrings.SaveData_UnknownError,
                UserSelectionResult = SaveDataResponse.Invalid
            };
        
        await HidePleaseWait("TalkingPointCategoryPopup OnOkButtonCliked");

        // If Cancel already completed the task, this save result is dropped and the popup is not
        // closed again here.
        if (_tcs.TrySetResult(thisResult))
            CloseMe();
    }

    public Task<PopupTextBoxResult> GetResponse()
    {
        return _tcs.Task;
    }
}
