/*
 * Provides the shared behaviour of list pages: items load through the view model on first
 * appearance, search, pull-to-refresh and load-on-demand, with a wait indicator while loading and
 * an error dialog if the last HTTP operation failed. Adding or tapping an item registers for a
 * DataUpdatedNotification of the model type and then opens the subclass's detail page. The
 * notification handler unregisters at once and either reloads the list or updates the single
 * changed item. Swipe events record the list view and selected item, which the delete handler then
 * confirms and deletes.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;
using CommunityToolkit.Maui.Views;
using Jetty_Mobile.ViewModels;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models;
using Jetty_Mobile.Helpers.Constants;


namespace Jetty_Mobile.Views;

public abstract class BaseListPage<TModel, TViewModel> : JettyContentPage where TModel : BaseModel, new() where TViewModel : BaseListPageViewModel<TModel>, new()
{
    /// <summary>
    /// Assigned from the event sender in the swipe, refresh and load-on-demand handlers, so it
    /// stays null until one of them fires; hence the null checks elsewhere.
    /// </summary>
    protected JettyRadListView _itemListView = null;
    protected bool _isItemSwiped = false;
    protected bool _isBusy = false;

    /// <summary>
    /// Created with the page, which is why TViewModel needs a parameterless constructor.
    /// </summary>
    protected virtual TViewModel _viewModel { get; set; } = new TViewModel();

    /// <summary>
    /// Receives default for a new item (from OnAddTapped) or the view model's selected item when
    /// editing.
    /// </summary>
    protected abstract void ShowDetailPage(TModel selectedItem);

    #region Jumpstart / OnAppearing Methods ----------------------------------

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Loading happens only while the list is empty, so returning from a detail page does not
        // reload; changes arrive through the notification handlers instead.
        if (_viewModel.ListIsEmpty)
        {
#pragma warning disable CS4014
            ShowPleaseWait("");
            LoadItemList();
#pragma warning restore CS4014
        }
    }

    /// <summary>
    /// Being async void, callers cannot await it; the wait indicator they show is hidden here once
    /// the view model finishes. resetList is passed straight to the view model, and load-on-demand
    /// passes false.
    /// </summary>
    protected virtual async void LoadItemList(bool resetList = true)
    {
        await _viewModel.LoadItemList(resetList);

#pragma warning disable CS4014
        HidePleaseWait("");
#pragma warning restore CS4014
        // Ends whichever refresh or swipe state started this load; both calls are skipped while no
        // list view has been recorded.
        _itemListView?.EndRefresh();
        _itemListView?.EndItemSwipe();

        // The error dialog appears only after the wait indicator has been hidden.
        if (HttpUtil.LastOperationFailed)
        {
            await HttpUtil.DisplayLastErrorDialog();
        }
    }
    #endregion

    #region Toolbar Event Handlers -------------------------------------------

    protected virtual void OnAddTapped(object sender, EventArgs e)
    {
        // Registering before navigating ensures the detail page's notification is received; the
        // handler unregisters, so each add gets one callback.
        _messenger.Register<DataUpdatedNotification<TModel>>(this, OnDataItemAddedNotification);
        ShowDetailPage(default);
    }

    protected virtual void OnDataItemAddedNotification(object r, DataUpdatedNotification<TModel> n)
    {
        // unregister from messenger
        _messenger.Unregister<DataUpdatedNotification<TModel>>(this);

        if (n.WasUpdated)
        {
            #pragma warning disable CS4014
            LoadItemList();
            #pragma warning restore CS4014
        }
    }
    #endregion

    #region Search Handlers --------------------------------------------------

    protected virtual void OnAutoSearch(object sender, EventArgs args)
    {
        // show please wait with search text if not done yet here.
#pragma warning disable CS4014
        ShowPleaseWait("");
        LoadItemList();
#pragma warning restore CS4014
    }
    #endregion

    #region List and Item Event Handlers -------------------------------------

    protected virtual void OnListItemTapped(object sender, ItemTapEventArgs e)
    {
        // A tap while an item is swiped only closes the swipe and does not open the detail page.
        bool handled = true;

        if (_itemListView is not null)
        {
            if (_itemListView.IsSwiped)
            {
                handled = false;
                _itemListView.EndItemSwipe();
            }
        }

        if (handled)
        {
            _viewModel.SetSelectedItem(e.Item as TModel);

            // set up to receive messenger notifications to handle
            // updates made in detail page
            _messenger.Register<DataUpdatedNotification<TModel>>(this, OnDataItemUpdatedNotification);
            // go to the item detail page
            ShowDetailPage(_viewModel.SelectedItem);
        }
    }

    protected virtual async void ListItemDeleteTappedHandler(object sender, EventArgs e)
    {
        if (_itemListView is not null)
        {
            // Keeps the swipe open while the confirmation popup is showing.
            _itemListView.CancelAutoUnswipe();
        }
#pragma warning disable CS4014   

        // The name comes from the item recorded by OnListItemSwipeCompleted.
        string confirmDelete = string.Format(AppStrings.ConfirmDelete, _viewModel.SelectedItemName);
        bool okToDelete = await DisplayMessagePopup(AppStrings.PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);
#pragma warning restore CS4014

        if (okToDelete)
        {
            #pragma warning disable CS4014
            ShowPleaseWait("");
            DeleteSelectedItem();
            #pragma warning restore CS4014
        }
        else
        {
            // On "No", the swipe is closed and nothing is deleted.
            UnswipeListItem();
        }
    }
    protected virtual async void UnswipeListItem()
    {
        if (_itemListView is not null)
        {
            _itemListView.EndItemSwipe();
        }

        await Task.Delay(1); // quirck to eliminate null ref error when list view is null
    }

    protected virtual async void DeleteSelectedItem()
    {
        if (_itemListView is not null)
        {
            _itemListView.EndItemSwipe();
        }

        // The wait indicator shown by the caller is hidden whether or not the delete succeeded.
        bool success = await _viewModel.DeleteSelectedItem();
#pragma warning disable CS4014
        HidePleaseWait("");
#pragma warning restore CS4014

        if (!success)
        {
            var details = HttpUtil.GetLastErrorDetails();
            string msg = string.Format(AppStrings.ErrorDeletingItem, _viewModel.SelectedItemName);
            // The error code is appended to the title and the error message to the body.
            await App.DisplayAlert(AppStrings.Title_DeleteError + " " + details.code, msg + " " + details.message, AppStrings.Button_OK);
        }
    }

    protected virtual void OnDataItemUpdatedNotification(object r, DataUpdatedNotification<TModel> n)
    {
        // unregister from messenger
        _messenger.Unregister<DataUpdatedNotification<TModel>>(this);

        // Only the changed item is updated, rather than reloading the whole list.
        if (n.WasUpdated)
        {
            #pragma warning disable CS4014
            ShowPleaseWait("");
            UpdateItemInList(n.UpdatedItem);
            #pragma warning restore CS4014
        }
    }

    protected virtual async void UpdateItemInList(TModel updatedItem)
    {
        await _viewModel.UpdateItemInList(updatedItem);
#pragma warning disable CS4014
        HidePleaseWait("");
#pragma warning restore CS4014
    }

    protected virtual void OnListItemSwipeCompleted(object sender, ItemSwipeCompletedEventArgs e)
    {
        // The swiped item becomes the selection used by the delete confirmation and delete.
        _itemListView = sender as JettyRadListView;
        _viewModel.SelectedItem = e.Item as TModel;

        _isItemSwiped = true;
    }

    protected virtual void OnItemListRefreshRequested(object sender, PullToRefreshRequestedEventArgs e)
    {
        _itemListView = sender as JettyRadListView;
        LoadItemList();
    }

    protected virtual void OnItemListLoadOnDemand(object sender, EventArgs e)
    {
        _itemListView = sender as JettyRadListView;

        #pragma warning disable CS4014
        ShowPleaseWait("");
        // Passes false so the existing list is not reset.
        LoadItemList(false);
        #pragma warning restore CS4014
    }
    #endregion
}
