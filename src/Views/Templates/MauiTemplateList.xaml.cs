/*
 * Shows a paged list of templates bound to a TemplateListPageViewModel and routes user actions to
 * it. Appearing, auto-search, pull-to-refresh and load-more all go through LoadItemList, which
 * asks the view model for data and then force-hides the wait indicator that the caller raised.
 * Tapping an item or the add button pushes either a sub-list page or a detail page. The shared
 * _loading flag ignores further taps until ShowDetailPage clears it. Swipe and long-press handlers
 * select the row's item in the view model before sharing or deleting it.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Resources.Localization;

namespace Jetty_Mobile.Views.Templates;

using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.ViewModels.Templates;
using Jetty_Mobile.Views.Common;

public partial class MauiTemplateList : JettyContentPage
{
    /// <summary>
    /// Created with the page and set as BindingContext in the constructor, so a subclass overriding
    /// this property supplies the view model the XAML binds to.
    /// </summary>
    protected virtual TemplateListPageViewModel _viewModel { get; set; } = new TemplateListPageViewModel();

    /// <summary>
    /// Set by both OnItemSelected and OnAddItem and cleared only at the end of ShowDetailPage, so
    /// each of these handlers blocks the other as well as its own repeats.
    /// </summary>
    bool _loading = false;

    public MauiTemplateList()
    {
        InitializeComponent();
        BindingContext = _viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await ShowPleaseWait("MauiTemplateList OnAppearing");
        await LoadItemList();
    }

    /// <summary>
    /// A resetList of true reloads from the start, while OnLoadMoreItem passes false to extend the
    /// current list. Clearing IsListRefreshing afterwards stops the pull-to-refresh spinner.
    /// </summary>
    protected virtual async Task LoadItemList(bool resetList = true)
    {
        await _viewModel.LoadItemList(resetList);
        // Force-hide is used because callers such as OnAppearing show the indicator but never hide
        // it themselves.
        await WaitNotificationManager.ForceHidePleaseWait("MauiTemplateList LoadItemList");
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnAutoSearch(object sender, EventArgs args)
    {
        await ShowPleaseWait("MauiTemplateList OnAutoSearch");
        await LoadItemList();
    }

    async void OnRefreshList(object sender, EventArgs e)
    {
        await LoadItemList();
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
    {
        await ShowPleaseWait("MauiTemplateList OnLoadMoreItems");
        await LoadItemList(false);
    }

    async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (_loading) return;
        _loading = true;

        await ShowPleaseWait("MauiTemplateList OnItemSelected");
        // A null selection still reaches ShowDetailPage, which then opens an empty detail page as
        // if adding a new item.
        var selectedItem = e.SelectedItem as TemplateModel;

        await ShowDetailPage(selectedItem);
    }

    protected async Task ShowDetailPage(TemplateModel? selectedItem)
    {
        if (selectedItem == null)
        {
            await Navigation.PushAsync(new TemplateDetailPage());
        }
        else
        {
            // Items with children open the sub-list page instead of the detail page; for example,
            // a count of 3 goes to MauiTemplateSubListPage and 0 goes to TemplateDetailPage.
            int childCount = await _viewModel.GetSubListItemsCount(selectedItem);
            if (childCount > 0)
            {
                await HidePleaseWait("MauiTemplateList ShowDetailPage");       // hide the pleaseWait before a new page is loaded.. otherwise it stays up forever.
                await Navigation.PushAsync(new MauiTemplateSubListPage(selectedItem));
            }
            else
            {
                await Navigation.PushAsync(new TemplateDetailPage(selectedItem));
                await HidePleaseWait("MauiTemplateList ShowDetailPage");        // hide only AFTER new page pushed.
            }
        }
        _loading = false;
    }

    #region SwipeList Commands

    async void OnPressHold(object sender, LongPressCompletedEventArgs e)
    {
        try
        {
            // The long-pressed view carries the row's TemplateModel as its binding context. Its
            // HTML content is reduced to formatted text before sharing, and a 1x1 rectangle at the
            // origin anchors the share sheet. Any exception is swallowed.
            var view = sender as View;
            var item = view.BindingContext as TemplateModel;
            _viewModel.SetSelectedItem(item);

            await Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(new()
            {
                Text = HtmlUtil.StripTagsAndKeepFormat(item.content!.raw!) ?? "",
                Title = "Share " + item.titleText,
                Subject = "Jetty Template",
                PresentationSourceBounds = new(0, 0, 1, 1)
            });
            return;

        }
        catch (Exception)
		{
            return;
		}
    }

    async void OnItemShare(object sender, EventArgs e)
    {
        try
        {
            var swipeItem = sender as SwipeItem;
            var item = swipeItem.BindingContext as TemplateModel;
            _viewModel.SetSelectedItem(item);

            await Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(new()
            {
                Text = HtmlUtil.StripTagsAndKeepFormat(item.content!.raw!) ?? "",
                Title = "Share " + item.titleText,
                Subject = "Jetty Template",
                PresentationSourceBounds = new(0, 0, 1, 1)
            });
            return;

        }
        catch (Exception)
        {
            return;
        }
    }

    void OnTouched(object sender, TouchGestureCompletedEventArgs e)
    {
    }

    async void OnItemDelete(object sender, EventArgs e)
    {
        try
        {
            var swipeItem = sender as SwipeItem;
            var item = swipeItem.BindingContext as TemplateModel;
            _viewModel.SetSelectedItem(item);

            // The confirmation text uses the view model's SelectedItemName, which depends on the
            // SetSelectedItem call just before it.
            string confirmDelete = string.Format(AppStrings.ConfirmDelete, _viewModel.SelectedItemName);
            bool okToDelete = await DisplayMessagePopup(AppStrings.PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);
            if (okToDelete)
            {
                await ShowPleaseWait("MauiTemplateList OnItemDelete");
                await DeleteSelectedItem(sender, e);
            }
        }
        catch (Exception ex)
		{
            // Hides the indicator raised before DeleteSelectedItem when that path throws, then
            // shows the exception message.
            await HidePleaseWait("MauiTemplateList OnItemDelete");
            await App.DisplayAlert(AppStrings.Title_DeleteError, ex.Message, AppStrings.Button_OK);
            return;
		}
    }

    /// <summary>
    /// The list is reloaded whether or not the delete succeeded. On failure, the last HTTP error's
    /// code and message are added to the alert.
    /// </summary>
    protected async Task DeleteSelectedItem(object sender, EventArgs e)
    {
        var swipeItem = sender as SwipeItem;
        var item = swipeItem.BindingContext as TemplateModel;
        _viewModel.SetSelectedItem(item);

        bool success = await _viewModel.DeleteSelectedItem();
        await LoadItemList();       // refresh the list after the delete

        await HidePleaseWait("MauiTemplateList DeleteSeletedItem");

        if (!success)
        {
            // error occured trying to delete
            var details = HttpUtil.GetLastErrorDetails();
            string msg = string.Format(AppStrings.ErrorDeletingItem, _viewModel.SelectedItemName);
            await App.DisplayAlert(AppStrings.Title_DeleteError + " " + details.code,  msg + " " + details.message, AppStrings.Button_OK);
        }
    }

	#endregion

    async void OnAddItem(object sender, EventArgs e)
    {
		if (_loading) return;
        _loading = true;

        await ShowPleaseWait("MauiTemplateList OnAddItem");

        // Registered before the detail page is pushed, so that an update notification published
        // while that page is open reaches this handler.
        _messenger.Register<DataUpdatedNotification<TemplateModel>>(this, OnDataItemAddedNotification);
        await ShowDetailPage(null);
        await HidePleaseWait("MauiTemplateList OnAddItem");
    }

    protected async void OnDataItemAddedNotification(object r, DataUpdatedNotification<TemplateModel> n)
    {
        // Unregistering first makes this a one-shot subscription for each add. The list is
        // reloaded by OnAppearing when this page shows again, not from the notification's data.
        _messenger.Unregister<DataUpdatedNotification<TemplateModel>>(this);
        if (n.WasUpdated)
        {
            // don't bother with this.. we will be refreshing the list from data.
        }
    }
}
