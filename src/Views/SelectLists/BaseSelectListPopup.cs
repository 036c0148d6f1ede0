/*
 * Shows a popup list of models loaded through its view model and reports the item the user picked.
 * When the appearing animation ends, it shows a wait indicator and starts loading. A
 * ListItemsLoadedNotification handler, registered in OnAppearing, hides that indicator. Tapping an
 * item sends an ItemSelectedNotification carrying it and closes the popup, and every disappearance
 * sends one more notification with no item. Swipe and refresh handlers store the list view so that
 * delete, unswipe and refresh can act on it, and deleting asks for confirmation first.
 */
using CommunityToolkit.Mvvm.Messaging;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Models;
using Telerik.Maui.Controls.Compatibility;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;

namespace Jetty_Mobile.Views.SelectLists
{
    public abstract class BaseSelectListPopup<TModel, TViewModel> : JettyPopupPage
        where TModel : BaseModel, new()
        where TViewModel : ViewModels.BaseLODListPageViewModel<TModel>, new()
    {
        /// <summary>
        /// Stays null until a swipe or refresh handler sets it, so the delete and unswipe paths
        /// check it before use.
        /// </summary>
        protected JettyRadListView _itemListView = null;
        protected bool _isItemSwiped = false;

        /// <summary>
        /// Each popup gets its own instance through the new() constraint, and subclasses may
        /// override the property to supply another.
        /// </summary>
        protected virtual TViewModel _viewModel { get; set; } = new TViewModel();
        protected bool _isBusy = false;

        public BaseSelectListPopup() : base()
        {
            BackgroundColor = Colors.Transparent;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Pairs with the Unregister call in OnDisappearing, so the wait indicator is hidden
            // only by loads finishing while the popup is showing.
            _messenger.Register<ListItemsLoadedNotification<TModel>>(
                this, (r, n) =>
                {
                    HidePleaseWait();
                });
        }

        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();
        }

        protected async override Task OnAppearingAnimationBeginAsync()
        {
            await base.OnAppearingAnimationBeginAsync();
        }

        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
        }

        protected async override Task OnAppearingAnimationEndAsync()
        {
            await base.OnAppearingAnimationEndAsync();
            // Loading starts only after the animation ends, and the indicator stays up until the
            // loaded notification arrives.
            ShowPleaseWait();
            _viewModel.LoadItemList();
        }

        protected override void OnDisappearing()
        {
            _messenger.Unregister<ListItemsLoadedNotification<TModel>>(this);
            // Sent on every disappearance, so after a tap, listeners get the chosen item first and
            // then this empty notification.
            _messenger.Send<ItemSelectedNotification<TModel>>(new ItemSelectedNotification<TModel>(), this);
            base.OnDisappearing();
        }

        protected virtual void OnAddToolTapped(object sender, TappedEventArgs args)
        {
        }

        protected virtual void OnAutoSearch(object sender,  EventArgs args)
        {
        }
        protected virtual void OnListItemTapped(object sender, ItemTapEventArgs e)
        {
            var item = e.Item as TModel;
            // If e.Item is not a TModel, the cast gives null and the notification is sent without
            // an item.
            _messenger.Send<ItemSelectedNotification<TModel>>(new ItemSelectedNotification<TModel>(item), this);
            CloseMe();
        }

        protected virtual void OnListItemSwipeStarting(object sender, ItemSwipeStartingEventArgs e)
        {
            try
            {
                _itemListView = sender as JettyRadListView;
            }
            catch (Exception) { }
        }

        protected virtual void OnListItemSwipeCompleted(object sender, ItemSwipeCompletedEventArgs e)
        {
            try
            {
                _itemListView = sender as JettyRadListView;
                // The swiped row becomes the view model's selected item, whose name the delete
                // prompt and error alert use.
                _viewModel.SetSelectedItem(e.Item as TModel);
            }
            catch (Exception) { }
        }

        protected virtual void OnListInfoIconTapped(object sender, TappedEventArgs args)
        {
        }

        protected virtual async void OnListItemDeleteTapped(object sender, EventArgs e)
        {
            if (_itemListView != null)
            {
                // Holds the row open while the confirmation popup waits for an answer.
                _itemListView.CancelAutoUnswipe();
            }
            string confirmDelete = string.Format(AppStrings.ConfirmDelete, _viewModel.SelectedItemName);
            bool okToDelete = await DisplayMessagePopup(AppStrings.Title_PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);
            if (okToDelete)
            {
                ShowPleaseWait();
                // This call is async void and not awaited, so UnswipeListItem runs before the
                // delete has finished.
                DeleteSelectedItem();
            }
            UnswipeListItem();
        }

        protected virtual async void UnswipeListItem()
        {
            if (_itemListView != null)
            {
                _itemListView.EndItemSwipe(false);
            }
            await Task.Delay(1);
        }

        protected virtual async void DeleteSelectedItem()
        {
            if (_itemListView != null)
            {
                _itemListView.EndItemSwipe(false);

            }
            bool success = await _viewModel.DeleteSelectedItem();
            // The indicator is hidden whether or not the delete succeeded, and only a failure
            // shows an alert naming the item.
            HidePleaseWait();
            if (!success)
            {
                string msg = string.Format(AppStrings.ErrorDeletingItem, _viewModel.SelectedItemName);
                await App.DisplayAlert(AppStrings.Title_DeleteError, msg, AppStrings.Button_OK);
            }
        }

        protected virtual void OnItemListRefreshRequested(object sender, Telerik.Maui.Controls.Compatibility.DataControls.ListView.PullToRefreshRequestedEventArgs e)
        {
            try
            {
                _itemListView = sender as JettyRadListView;
                // Ends the pull-to-refresh indicator at once, and a reload starts only when no
                // load is already running, so loads don't overlap.
                _itemListView.EndRefresh(false);

                if (_viewModel.ListIsLoading == false)
                {
                    _itemListView.EndRefresh(false);
                    _viewModel.ReloadItemList();
                }
            }
            catch (Exception) { }
        }

        protected virtual void OnItemListLoadOnDemand(object sender, EventArgs e)
        {
            try
            {
                // Uses the same guard as refresh, so scrolling to the end during a load requests
                // no extra page.
                if (_viewModel.ListIsLoading == false)
                {
                    _viewModel.LoadMoreListItems();
                }
            }
            catch (Exception) { }
        }
    }
}
