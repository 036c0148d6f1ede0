/*
 * Code-behind for a page that lists talking points by category and hands loading, paging,
 * selection and deletion to its view model. Most handlers show a please-wait overlay, await the
 * view model or a navigation, then hide the overlay. Tapping a row or the add button pushes a
 * detail page, with the `_loading` flag blocking a second push until the first completes. The
 * category popup and the add flow register a messenger handler just before they start, and that
 * handler unregisters itself on the first notification it receives.
 */
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.ViewModels.TalkingPoints;
using Jetty_Mobile.Views.Common;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Errors;
using CommunityToolkit.Maui.Core;
using Mopups.Services;


namespace Jetty_Mobile.Views.TalkingPoints;

public partial class CategorizedTalkingPointList : JettyContentPage
{
    /// <summary>
    /// Virtual so a derived page can supply its own view model; the constructor binds whichever
    /// instance this yields.
    /// </summary>
    protected virtual CategorizedTalkingPointListViewModel _viewModel { get; set; } = new CategorizedTalkingPointListViewModel();
    /// <summary>
    /// Set by `OnItemSelected` and `OnAddItem`, and cleared by `ShowDetailPage` once the push
    /// returns, so taps during navigation are ignored.
    /// </summary>
    private bool _loading = false;

    public CategorizedTalkingPointList()
    {
        InitializeComponent();
        BindingContext = _viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await ShowPleaseWait("CategorizedTalkingPointList OnAppearing");
        // Runs on every appearance, so returning from the detail page reloads the list from the
        // start.
        await LoadItemList();
    }

    /// <summary>
    /// When `resetList` is true the list is reloaded from the start; when false, the view model is
    /// asked for a further page of 100. The overlay is force-hidden here, so callers only need to
    /// show it before calling.
    /// </summary>
    protected virtual async Task LoadItemList(bool resetList = true)
    {
        await _viewModel.LoadItemList(resetList, 100);
        await WaitNotificationManager.ForceHidePleaseWait("CategorizedTalkingPointList LoadListItem");
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnAutoSearch(object sender, EventArgs args)
    {
        await ShowPleaseWait("CategorizedTalkingPointList OnAutoSearch");
        await LoadItemList();
    }

    private async void OnRefreshList(object sender, EventArgs e)
    {
        await LoadItemList();
        _viewModel.IsListRefreshing = false;
    }

    /// <summary>
    /// Passes false so the view model is not asked to start the list over.
    /// </summary>
    protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
    {
        await ShowPleaseWait("CategorizedTalkingPointList OnLoadMoreItems");
        await LoadItemList(false);
    }

    private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // Drops a selection made while a detail page push is still pending.
        if (_loading) { return; }
        _loading = true;
        await ShowPleaseWait("CategorizedTalkingPointList OnItemSelected");
        // The `as` cast yields null for a non-model selection, which `ShowDetailPage` then treats
        // as a new item.
        TalkingPointModel selectedItem = e.SelectedItem as TalkingPointModel;
        await ShowDetailPage(selectedItem);
    }

    protected async Task ShowDetailPage(TalkingPointModel selectedItem)
    {
        // Null means a new talking point; `OnAddItem` relies on this by passing null.
        if (selectedItem == null)
        {
            TalkingPointModel talkingPoint = _viewModel.BuildNewTalkingPoint();
            await Navigation.PushAsync(new TalkingPointDetailPage(talkingPoint));
        }
        else
        {
            await Navigation.PushAsync(new TalkingPointDetailPage(selectedItem));
        }
        _loading = false;
        await HidePleaseWait("CategorizedTalkingPointList ShowDetailPage");
    }

    private async void OnPressHold(object sender, LongPressCompletedEventArgs e)
    {

        try
        {
            var view = sender as View;
            // The long-pressed view's `BindingContext` is the row's talking point.
            TalkingPointModel item = view.BindingContext as TalkingPointModel;
            _viewModel.SetSelectedItem(item);

            // HTML tags are stripped from the raw content, with an empty string if that yields
            // null. The 1×1 rectangle at the origin gives the share sheet a source position on
            // platforms that present it as a popover.
            await Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(new ShareTextRequest
            {
                Text = HtmlUtil.StripTagsAndKeepFormat(item.content.raw) ?? "",
                Title = "Share " + item.titleText,
                Subject = "Jetty Talking Point",
                PresentationSourceBounds = new Rect(0, 0, 1, 1),
            });
        }
        catch (Exception e2)
        {

        }

    }

    private async void OnItemShare(object sender, EventArgs e)
    {

        try
        {
            var swipeItem = sender as SwipeItem;
            // Same share request as the long press, but the item comes from the swiped row's
            // `SwipeItem`.
            TalkingPointModel item = swipeItem.BindingContext as TalkingPointModel;
            _viewModel.SetSelectedItem(item);

            await Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(new ShareTextRequest
            {
                Text = HtmlUtil.StripTagsAndKeepFormat(item.content.raw) ?? "",
                Title = "Share " + item.titleText,
                Subject = "Jetty Talking Point",
                PresentationSourceBounds = new Rect(0, 0, 1, 1),
            });
        }
        catch (Exception e2)
        {

        }
    }

    private void OnTouched(object sender, TouchGestureCompletedEventArgs e)
    {
    }

    protected async void OnCategoryTapped(object sender, EventArgs args)
    {
        // Registered before the popup opens so its selection notification reaches this page.
        _messenger.Register<ItemSelectedNotification<CategoryModel>>(this, OnCategorySelectedNotification);
        await ShowPleaseWait("CategorizedTalkingPointList OnCategoryTapped");
        List<int> excludeNone = new();
        // An empty list, so no categories are excluded from the popup.
        await MopupService.Instance.PushAsync(new MauiTPCategoryPopup(excludeNone), true);
    }

    private async void OnCategorySelectedNotification(object r, ItemSelectedNotification<CategoryModel> n)
    {
        _messenger.Unregister<ItemSelectedNotification<CategoryModel>>(this);
        // `WasSelected` is false when the popup closes without a choice; the overlay is hidden
        // either way.
        if (n.WasSelected)
        {
            CategoryModel newCategory = n.ItemSelected;
            _viewModel.OnTopCategoryChanged(newCategory);
        }
        await WaitNotificationManager.ForceHidePleaseWait("CategorizedTalkingPointList OnCategorySelectedNotification");
    }

    private async void OnItemDelete(object sender, EventArgs e)
    {
        // If the sender is not a `SwipeItem`, the previously selected item's name is used in the
        // prompt.
        if ((sender as SwipeItem)?.BindingContext is TalkingPointModel swipedItem)
        {
            _viewModel.SetSelectedItem(swipedItem);
        }
        string confirmDelete = string.Format(AppStrings.ConfirmDelete, _viewModel.SelectedItemName);
        bool okToDelete = await DisplayMessagePopup(AppStrings.PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);
        if (okToDelete)
        {
            await ShowPleaseWait("CategorizedTalkingPointList OnItemDelete");
            // The sender is passed on so the item is read again from the swipe item before
            // deleting.
            await DeleteSelectedItem(sender, e);
        }

    }

    protected async Task DeleteSelectedItem(object sender, EventArgs e)
    {
        var swipeItem = sender as SwipeItem;
        TalkingPointModel item = swipeItem.BindingContext as TalkingPointModel;
        _viewModel.SetSelectedItem(item);
        bool success = await _viewModel.DeleteSelectedItem();
        // The list is reloaded whether or not the delete succeeded, so the rows match the server.
        await LoadItemList();
        await HidePleaseWait("CategorizedTalkingPointList DeleteSeletedItem");
        if (!success)
        {
            // The error code and message come from `HttpUtil`'s last recorded HTTP error and are
            // added to the alert.
            HttpErrorModel details = HttpUtil.GetLastErrorDetails();
            string msg = string.Format(AppStrings.ErrorDeletingItem, _viewModel.SelectedItemName);
            await App.DisplayAlert(AppStrings.Title_DeleteError + " " + details.code, msg + " " + details.message, AppStrings.Button_OK);
        }
    }

    private async void OnAddItem(object sender, EventArgs e)
    {
        if (_loading) { return; }
        _loading = true;
        await ShowPleaseWait("CategorizedTalkingPointList OnAddItem");
        // Registered before navigating so an update notification raised while the detail page is
        // open reaches this page.
        _messenger.Register<DataUpdatedNotification<TalkingPointModel>>(this, OnDataItemAddedNotification);
        await ShowDetailPage(null);
        await HidePleaseWait("CategorizedTalkingPointList OnAddItem");
    }

    protected async void OnDataItemAddedNotification(object r, DataUpdatedNotification<TalkingPointModel> n)
    {
        // Unregistering on the first notification means each add registers exactly one handler.
        _messenger.Unregister<DataUpdatedNotification<TalkingPointModel>>(this);
        if (n.WasUpdated)
        {

        }
    }
    
}
