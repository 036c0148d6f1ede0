/*
 * Lets the user pick a talking point category from a list and sends the chosen category to
 * listeners through the messenger. Categories whose ids are in the exclusion list are shown gray
 * and cannot be chosen. Pull-to-refresh and a successful add reload the list through the view
 * model. The add flow opens a second popup on the main thread and waits for its result through a
 * task.
 */
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.TalkingPoints;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.Views.TalkingPoints;

public partial class TalkingPointCategorySelectionPopup : JettyPopupPage
{
    private TalkingPointCategorySelectionPopupViewModel _viewModel;

    public TalkingPointCategorySelectionPopup() : this([])
    {
    }

    /// <summary>
    /// The exclusion list goes to the view model, and its excludeList is checked both when rows
    /// load and when they are tapped.
    /// </summary>
    public TalkingPointCategorySelectionPopup(List<int> exclusionList)
	{
        _viewModel = new TalkingPointCategorySelectionPopupViewModel(exclusionList);

        InitializeComponent();

        BindingContext = _viewModel;
	}

    private JettyRadListView? _listView = null;

    protected override void OnDisappearing()
    {
        // Sends a notification built without a category every time the page disappears, separate
        // from the one sent when a row is tapped.
        _messenger.Send(new ItemSelectedNotification<CategoryModel>(), this);

        base.OnDisappearing();
    }

    private void OnAutoSearch(object sender, EventArgs args)
    {
    }

    private void OnListItemTapped(object sender, ItemTapEventArgs e)
    {
        CategoryModel model = e.Item as CategoryModel;

        // Taps on excluded ids do nothing, and the popup stays open.
        if (!_viewModel.excludeList.Contains(model.id))
        {
            _messenger.Send(new ItemSelectedNotification<CategoryModel>(model), this);

            CloseMe();
        }
    }

    private void OnListRefreshRequested(object sender, PullToRefreshRequestedEventArgs e)
    {
        // Keeps the list so DownloadList can end its refresh indicator; until a pull happens,
        // _listView is null and no refresh is ended.
        _listView = sender as JettyRadListView;

        // Not awaited, so the indicator stops only when the download finishes.
        DownloadList();
    }

    /// Handle our background tasks here
    async Task DownloadList()
    {
        await _viewModel.DownloadList();

        if (_listView != null)
        {
            _listView.EndRefresh(false);
        }
    }
 
    private void OnBackButtonTapped(object sender, EventArgs args)
    {
        CloseMe();
    }

    protected async void OnAddTapped(object sender, EventArgs e)
    {

        var saveResponse = await ShowAddCategoryPopup();

        // Only Yes reloads the list; Invalid shows the returned text as an error, and No and
        // Cancel do nothing.
        switch (saveResponse.UserSelectionResult)
        {
            case SaveDataResponse.Yes:

                ShowPleaseWait();

                await DownloadList();

                HidePleaseWait();

                break;

            case SaveDataResponse.Invalid:
                bool result = await DisplayMessagePopup(AppStrings.Title_CreateError, saveResponse.Text, AppStrings.Button_OK);

                break;

            case SaveDataResponse.No:
                break;

            case SaveDataResponse.Cancel:
                break;
        }
    }

    private void Grid_Loaded(object sender, EventArgs e)
    {
        Grid grid = sender as Grid;

        CategoryModel cat = (CategoryModel)grid.BindingContext;

        if (_viewModel.excludeList.Contains(cat.id))
        {
            grid.BackgroundColor = AppColors.Gray;
        }
    }

    public Task<PopupTextBoxResult> ShowAddCategoryPopup()
    {
        // The task completes only after the add popup returns its response.
        var tcs = new TaskCompletionSource<PopupTextBoxResult>();

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            TalkingPointCategoryAddPopup newPopup = new TalkingPointCategoryAddPopup(_viewModel);

            await Mopups.Services.MopupService.Instance.PushAsync(newPopup, true);

            PopupTextBoxResult response = await newPopup.GetResponse();

            tcs.SetResult(response);
        });

        return tcs.Task;
    }
}
