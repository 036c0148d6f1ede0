/*
 * Serves as the generic base page for a list that loads items in pages, handing load, reload, add,
 * update and delete to a view model and showing a wait indicator around each. The handler for
 * ListItemsLoadedNotification is registered in OnAppearing and removed in OnDisappearing, and it
 * hides that indicator. Adding an item or tapping one registers a one-shot DataUpdatedNotification
 * handler before the detail page opens. Swipe events record the list view and the selected item,
 * which the delete handlers then use.
 */
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models;
using Jetty_Mobile.Models.Errors;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels;
using Telerik.Maui.Controls.Compatibility;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.Views;

public abstract class BaseLODListPage<TModel, TViewModel> : JettyContentPage
	where TModel : BaseModel, new()
	where TViewModel : BaseLODListPageViewModel<TModel>, new()
{
	protected JettyRadListView	_itemListView;
	protected bool				_isItemSwiped;
	protected bool				_isBusy;
	protected bool				_needRefresh;
	protected ToolbarItem		_addToolItem;

	protected virtual TViewModel _viewModel { get; set; }

	protected abstract void ShowDetailPage(TModel selectedItem);

	protected override void OnAppearing()
	{
		base.OnAppearing();
		// Registered on every appearance so the wait indicator shown before a load is hidden once
		// the items arrive.
		_messenger.Register<ListItemsLoadedNotification<TModel>>(this, (r, n) =>
		{
			HidePleaseWait("");
		});
		// Loads only when the list is empty or a refresh was flagged, so returning from a detail
		// page keeps the current list.
		if (_viewModel.ListIsEmpty || _needRefresh)
		{
			_needRefresh = false;
			ShowPleaseWait("");
			_viewModel.LoadItemList();
		}
	}
	protected override void OnDisappearing()
	{
		_messenger.Unregister<ListItemsLoadedNotification<TModel>>(this);
		base.OnDisappearing();
	}

	//Add new item
	//============
	protected virtual void OnAddToolClicked(object sender, EventArgs e)
	{
		_messenger.Register<DataUpdatedNotification<TModel>>(this, OnDataItemAddedNotification);
		// TModel is a BaseModel class, so default(TModel) is null, which tells the detail page to
		// create a new item.
		ShowDetailPage(default(TModel));            //WITHOUT an existing TModel parameter --> creates NEW item
	}

	protected virtual void	OnDataItemAddedNotification(object r, DataUpdatedNotification<TModel> n)
	{
		// Unregisters before checking WasUpdated, so the handler runs at most once, even when the
		// detail page was cancelled.
		_messenger.Unregister<DataUpdatedNotification<TModel>>(this);
		if (n.WasUpdated)
		{
			ShowPleaseWait("");
			AddNewItem(n.UpdatedItem);
		}
	}

	protected virtual async void AddNewItem(TModel updatedItem)
	{
		await _viewModel.AddNewItem(updatedItem);
		HidePleaseWait("");
	}

	//Search item list
	//================
	protected virtual void OnAutoSearch(object sender, EventArgs args)
	{
		ShowPleaseWait("");
		_viewModel.ReloadItemList();
	}

	//Select item in list
	//===================
	protected virtual void OnListItemTapped(object sender, ItemTapEventArgs e)
	{
		bool exec = true;
		if (_itemListView is not null)
		{
			// A tap on a swiped row only closes the swipe and does not open the detail page.
			if (_itemListView.IsSwiped)
			{
				exec = false;
				_itemListView.EndItemSwipe(false);
			}
		}
		if (exec)
		{
			_viewModel.SetSelectedItem(e.Item as TModel);
			// Registered before the detail page is shown, so the update it sends back is received.
			_messenger.Register<DataUpdatedNotification<TModel>>(this, OnDataItemUpdatedNotification);
			ShowDetailPage(_viewModel.SelectedItem);
		}
	}

	protected virtual async void ListItemDeleteTappedHandler(object sender, EventArgs e)
	{
		if (_itemListView is not null)
			_itemListView.CancelAutoUnswipe();

		// SelectedItemName refers to the item stored by OnListItemSwipeCompleted.
		string confirmDelete = string.Format(AppStrings.ConfirmDelete, _viewModel.SelectedItemName);
		bool okToDelete = await DisplayMessagePopup(AppStrings.Title_PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);
		if (okToDelete)
		{
			ShowPleaseWait("");
			DeleteSelectedItem();
		}
		// Runs whether or not the delete was confirmed.
		UnswipeListItem();
	}

	protected virtual async void UnswipeListItem()
	{
		if (_itemListView is not null)
			_itemListView.EndItemSwipe(false);
		await Task.Delay(1);
	}

	protected virtual async void DeleteSelectedItem()
	{
		if (_itemListView is not null)
			_itemListView.EndItemSwipe(false);
		bool success = await _viewModel.DeleteSelectedItem();
		HidePleaseWait("");
		if (!success)
		{
			// The failure details are read from HttpUtil's last recorded error.
			HttpErrorModel details = HttpUtil.GetLastErrorDetails();
			string msg = string.Format(AppStrings.ErrorDeletingItem, _viewModel.SelectedItemName);
			await App.DisplayAlert(AppStrings.Title_DeleteError + " " + details.code, msg + " " + details.message, AppStrings.Button_OK);
		}
	}

	//Update item in list
	//===================
	protected virtual void OnDataItemUpdatedNotification(object r, DataUpdatedNotification<TModel> n)
	{
		_messenger.Unregister<DataUpdatedNotification<TModel>>(this);
		if (n.WasUpdated)
		{
			ShowPleaseWait("");
			UpdateItemInList(n.UpdatedItem);
		}
	}

	protected virtual void UpdateItemInList(TModel updatedItem)
	{
		_viewModel.UpdateItemInList(updatedItem);
		HidePleaseWait("");
	}

	//Load list items
	//================
	protected virtual void OnItemListLoadOnDemand(object sender, EventArgs e)
	{
		_viewModel.LoadMoreListItems();
	}

	protected virtual void OnItemListRefreshRequested(object sender, PullToRefreshRequestedEventArgs e)
	{
		_itemListView = sender as JettyRadListView;
		// The pull-to-refresh spinner is stopped straight away, and the wait indicator is shown
		// instead; a reload is skipped while one is already running.
		_itemListView.EndRefresh(false);
		if (!_viewModel.ListIsLoading)
		{
			ShowPleaseWait("");
			_viewModel.ReloadItemList();
		}
	}

	//Support item swipes
	//===================
	protected virtual void OnListItemSwipeCompleted(object sender, ItemSwipeCompletedEventArgs e)
	{
        _itemListView = sender as JettyRadListView;
        _viewModel.SelectedItem = e.Item as TModel;
		_isItemSwiped = true;
	}

	protected virtual void OnListItemSwipeStarting(object sender, ItemSwipeStartingEventArgs e)
	{
		// Users without full access cannot swipe, so the delete action is never reached.
		e.Cancel = !_viewModel.UserHasFullAccess;
	}

}
