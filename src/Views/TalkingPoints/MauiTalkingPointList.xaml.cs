/*
 * A talking-point list page that binds to its view model and reloads the list when it appears, on
 * search, on pull-to-refresh and after a delete, and adds the next page on load-more. Each load
 * path first shows a please-wait indicator, which LoadItemList force-hides once the view model
 * finishes. Selecting a row or pressing add pushes a detail page, guarded by the shared _loading
 * flag that ShowDetailPage clears after navigating. Long-press and swipe share an item's stripped
 * text through the platform share sheet, and swipe-delete asks for confirmation before deleting
 * and reloading.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Errors;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.TalkingPoints;
using Jetty_Mobile.Views.Common;

namespace Jetty_Mobile.Views.TalkingPoints;

public partial class MauiTalkingPointList : JettyContentPage
{
    /// <summary>
    /// The constructor sets this instance as BindingContext, so the XAML bindings and these
    /// handlers work on the same view model.
    /// </summary>
    protected virtual TalkingPointListPageViewModel _viewModel { get; set; } = new TalkingPointListPageViewModel();

    /// <summary>
    /// Set by item selection and by add, and cleared in ShowDetailPage; while it is true, further
    /// taps return at once, so one tap pushes one detail page.
    /// </summary>
    private bool _loading = false;

    public MauiTalkingPointList()
    {
        InitializeComponent();
        this.BindingContext = _viewModel;

    }

    // events
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await ShowPleaseWait("MauiTalkingPointList OnAppearing");

        await LoadItemList();
    }

    /// <summary>
    /// resetList true reloads from the first page, and false adds the next page to the current
    /// list. The indicator is force-hidden and the refresh spinner stopped here, so callers only
    /// show the indicator.
    /// </summary>
    protected virtual async Task LoadItemList(bool resetList = true)
    {
        await _viewModel.LoadItemList(resetList);
        await WaitNotificationManager.ForceHidePleaseWait("MauiTalkingPointList LoadListItem");
        _viewModel.IsListRefreshing = false;

    }

    protected virtual async void OnAutoSearch(object sender, EventArgs args)
    {

        await ShowPleaseWait("MauiTalkingPointList OnAutoSearch");
        await LoadItemList(); // loadFirst page of list
    }

    private async void OnRefreshList(object sender, EventArgs e)
    {

        await LoadItemList();
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
    {
        await ShowPleaseWait("MauiTalkingPointList OnLoadMoreItems");

        await LoadItemList(false); // add to list
    }

    private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (_loading) return;
        _loading = true;
        await ShowPleaseWait("MauiTalkingPointList OnItemSelected");

        // A null selection, or one of another type, becomes null, and ShowDetailPage treats null
        // as a new talking point.
        TalkingPointModel? selectedItem = e.SelectedItem as TalkingPointModel;

        await ShowDetailPage(selectedItem);

    }

    protected async Task ShowDetailPage(TalkingPointModel? selectedItem)
    {
        if (selectedItem == null)
        {
            TalkingPointModel talkingPoint = _viewModel.BuildNewTalkingPoint();
            await Navigation.PushAsync(new TalkingPointDetailPage(talkingPoint));
        }
        else
        {
            await Navigation.PushAsync(new TalkingPointDetailPage(selectedItem));

        }
        // Cleared only after PushAsync returns, so the guard lasts until the detail page has been
        // pushed.
        _loading = false;

        await HidePleaseWait("MauiTalkingPointList SowDetailPage");
    }


    private async void OnPressHold(object sender, LongPressCompletedEventArgs e)
    {
        try
        {
            View view = sender as View;
            TalkingPointModel? item = view.BindingContext as TalkingPointModel;
            _viewModel.SetSelectedItem(item);

            // The share text is the raw HTML content with tags stripped, and a null result becomes
            // an empty string. The 1x1 rect at the origin gives platforms that show the sheet as a
            // popover a source to anchor to.
            await Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(new Microsoft.Maui.ApplicationModel.DataTransfer.ShareTextRequest
            {
                Text = HtmlUtil.StripTagsAndKeepFormat(item.content.raw, 0) ?? "",
                Title = $"Share {item.titleText}",
                Subject = "Jetty Talking Point",
                PresentationSourceBounds = new Rect(0, 0, 1, 1)
            }
            );


        }

        catch (Exception)
        {
        }
    }
    private async void OnItemShare(object sender, EventArgs e)
    {
        try
        {
            SwipeItem swipeItem = sender as SwipeItem;
            TalkingPointModel? item = swipeItem.BindingContext as TalkingPointModel;
            _viewModel.SetSelectedItem(item);

            await Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(new Microsoft.Maui.ApplicationModel.DataTransfer.ShareTextRequest
            {
                Text = HtmlUtil.StripTagsAndKeepFormat(item.content.raw, 0) ?? "",
                Title = $"Share {item.titleText}",
                Subject = "Jetty Talking Point",
                PresentationSourceBounds = new Rect(0, 0, 1, 1)
            }
            );


        }

        catch (Exception)
        {
        }
    }


    private void OnTouched(object sender, TouchGestureCompletedEventArgs e)
    {
    }


    /// <summary>
    /// Only the view model is told of the category change; no reload starts here.
    /// </summary>
    private void OnTopCategoryIndexChanged(object? sender, EventArgs e)
    {
        _viewModel.OnTopCategoryChange();
    }

    private void OnSubCategoryIndexChanged(object? sender, EventArgs e)
    {
        _viewModel.OnSubCategoryChange();
    }

    private async void OnItemDelete(object sender, EventArgs e)
    {
        SwipeItem swipeItem = sender as SwipeItem;
        _viewModel.SetSelectedItem(swipeItem?.BindingContext as TalkingPointModel);

        string confirmDelete = String.Format(AppStrings.ConfirmDelete, _viewModel.SelectedItemName);
        bool okToDelete = await DisplayMessagePopup(AppStrings.PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);
        if (okToDelete)
        {
            await ShowPleaseWait("MauiTalkingPointList OnItemDelete");
            // The sender is passed on so that DeleteSelectedItem can read the swiped item again
            // from its BindingContext.
            await DeleteSelectedItem(sender, e);

        }

    }

    protected async Task DeleteSelectedItem(object sender, EventArgs e)
    {

        SwipeItem swipeItem = sender as SwipeItem;
        TalkingPointModel item = swipeItem.BindingContext as TalkingPointModel;
        _viewModel.SetSelectedItem(item);

        bool success = await _viewModel.DeleteSelectedItem();
        // The list reloads whether or not the delete succeeded. On failure, the last HTTP error's
        // code and message are appended to the alert.
        await LoadItemList();
        await HidePleaseWait("MauiTalkingPointList DeleteSeletedItem");
        if (!success)
        {
            HttpErrorModel details = HttpUtil.GetLastErrorDetails();
            string msg = string.Format(AppStrings.ErrorDeletingItem, _viewModel.SelectedItemName);

            await App.DisplayAlert(AppStrings.Title_DeleteError + " " + details.code, msg + " " + details.message, AppStrings.Button_OK);
        }

    }


    private async void OnAddItem(object sender, EventArgs e)
    {
        if (_loading) return;
        _loading = true;

        await ShowPleaseWait("MauiTalkingPointList OnAddItem");
        // creating a new item
        _messenger.Register<DataUpdatedNotification<TalkingPointModel>>(this, OnDataItemAddedNotification);

        await ShowDetailPage(null);

        await HidePleaseWait("MauiTalkingPointList OnAddItem");



    }

    protected async void OnDataItemAddedNotification(object r, DataUpdatedNotification<TalkingPointModel> n)
    {
        // Unregistering on the first notification means each add handles a single message.
        _messenger.Unregister<DataUpdatedNotification<TalkingPointModel>>(this);

        if (n.WasUpdated)
        {
        }
    }

}
