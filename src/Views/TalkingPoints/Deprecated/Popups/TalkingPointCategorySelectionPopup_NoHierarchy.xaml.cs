/*
 * Shows a popup list of talking point categories, optionally excluding some ids, from which the
 * user picks one or adds a new one. Tapping an item publishes the chosen category through the
 * messenger and closes the popup. Every disappearance also publishes a notification with no
 * category, so a tap produces two messages: the selection first, then the empty one.
 * Pull-to-refresh and a successful add both reload the list through the view model.
 */
using CommunityToolkit.Maui;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.TalkingPoints;
using Telerik.Maui.Controls.Compatibility;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.Views.TalkingPoints;

public partial class TalkingPointCategorySelectionPopup_NoHierarchy : JettyPopupPage
{
    TalkingPointCategorySelectionPopupViewModel _viewModel;
    /// <summary>
    /// Delegates with an empty exclusion list, so no category is hidden.
    /// </summary>
    public TalkingPointCategorySelectionPopup_NoHierarchy() : this([])
    {
    }

    /// <summary>
    /// Stays null until the first pull-to-refresh, so a reload started only by adding a category
    /// skips EndRefresh.
    /// </summary>
    JettyRadListView _listView = null;
    public TalkingPointCategorySelectionPopup_NoHierarchy(List<int> exclusionList)
	{
		_viewModel = new TalkingPointCategorySelectionPopupViewModel(exclusionList);

		InitializeComponent();
        BindingContext = _viewModel;
    }

    protected override void OnDisappearing()
    {
        // Sent on every exit, including after a tap that already sent the selected category.
        _messenger.Send(new ItemSelectedNotification<CategoryModel>(), this);
        base.OnDisappearing();
    }

    #region Built In Events
    void OnAutoSearch(object sender, EventArgs args)
    {
    }


    void OnListItemTapped(object sender, ItemTapEventArgs e)
    {
        var selectedCategory = e.Item as CategoryModel;
        _messenger.Send(new ItemSelectedNotification<CategoryModel>(selectedCategory), this);
        CloseMe();
    }


    void OnListRefreshRequested(object sender, PullToRefreshRequestedEventArgs e)
    {
        _listView = sender as JettyRadListView;
        DownloadList();
    }


    /// <summary>
    /// Callers do not await this async void method, so their following lines run while the download
    /// is still in progress.
    /// </summary>
    async void DownloadList()
    {
        await _viewModel.DownloadList();

        if (_listView != null)
            _listView.EndRefresh(false);
    }


    void OnBackButtonTapped(object sender, EventArgs args)
    {
        CloseMe();
    }

    protected async void OnAddTapped(object sender, EventArgs e)
    {
        PopupTextBoxResult saveResponse = await ShowAddCategoryPopup();

        switch (saveResponse.UserSelectionResult)
        {
            case SaveDataResponse.Yes:
                ShowPleaseWait("");
                var saveResult = await _viewModel.SaveNewCategory(saveResponse.Text, 0);
                // Success or refusal is detected by comparing the returned text with the localized
                // result strings.
                if (saveResult.Equals(Jetty_Mobile.Resources.Localization.AppStrings.SaveData_Ok))
                {
                    // Not awaited, so the wait indicator is hidden before the reloaded list
                    // arrives.
                    DownloadList();
                    HidePleaseWait();
                }
                else if (saveResult.Equals(Jetty_Mobile.Resources.Localization.AppStrings.SaveData_NotAllowed))
                {
                    await DisplayMessagePopup(AppStrings.Title_CreateError, AppStrings.SaveData_NotAllowed, AppStrings.Button_OK);
                    HidePleaseWait();
                }
                else
                {
                    await DisplayMessagePopup(AppStrings.Title_CreateError, AppStrings.SaveData_UnknownError, AppStrings.Button_OK);
                    HidePleaseWait();
                }
                break;
            // Every answer other than Yes leaves the list unchanged.
            case SaveDataResponse.Invalid:
                break;
            case SaveDataResponse.No:
                break;
            case SaveDataResponse.Cancel:
                break;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Opens the add popup on the main thread and returns a task that completes with whatever the
    /// user entered there.
    /// </summary>
    public Task<PopupTextBoxResult> ShowAddCategoryPopup()
    {
        var tcs = new TaskCompletionSource<PopupTextBoxResult>();

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            var popup = new TalkingPointCategoryAddPopup_NoHierarchy();
            await Mopups.Services.MopupService.Instance.PushAsync(popup);

            var response = await popup.GetResponse();
            tcs.SetResult(response);
        });

        return tcs.Task;
    }
    #endregion
}
