/*
 * Code-behind for a list of posts that binds to its view model and, in response to UI events,
 * shows a please-wait overlay, does the work and then hides the overlay. Appearing, auto-search,
 * pull-to-refresh and load-more all go through LoadItemList. Load-more passes false and the other
 * three pass true. Selecting a post or adding one pushes a detail page, and the _loading flag
 * blocks repeated taps until the push is done. Posts are shared through the platform share sheet
 * from a long press or a swipe. Deleting asks for confirmation, then deletes through the view
 * model and reloads the list.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using CommunityToolkit.Maui.Core;

using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Helpers.Views;
using Jetty_Mobile.ViewModels.Posts;
using Jetty_Mobile.Models.Posts;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Views.Common;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Models.Errors;

namespace Jetty_Mobile.Views.Posts
{
    using static Jetty_Mobile.Helpers.Utility.HtmlUtil;

    public partial class MauiPostListPage : JettyContentPage
    {
        /// <summary>
        /// The view model is set as the page's BindingContext in the constructor. It is virtual so
        /// a derived page can supply its own.
        /// </summary>
        protected virtual PostListPageViewModel _viewModel { get; set; } = new PostListPageViewModel();
        /// <summary>
        /// Re-entry guard. OnItemSelected and OnAddPost set it, and it is cleared once
        /// ShowDetailPage finishes navigating or when the selection is not a post.
        /// </summary>
        private bool _loading = false;

        public MauiPostListPage()
        { 
            InitializeComponent();
            // This is set after InitializeComponent, so bindings declared in XAML resolve against
            // the view model.
            BindingContext = _viewModel;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ShowPleaseWait("MauiPostListPage OnAppearing");
            // The list is reloaded from scratch every time the page appears, including on return
            // from a detail page.
            await LoadItemList(true);
        }

        protected virtual async Task LoadItemList (bool resetList = true)
        {
            // This is the single loading path. Load-more is the only caller that passes resetList
            // as false.
            await _viewModel.LoadItemList(resetList, 30, 15);
            // Hides the overlay that the calling handler showed. IsListRefreshing is then cleared
            // so the pull-to-refresh indicator stops.
            await WaitNotificationManager.ForceHidePleaseWait("MauiPostListPage LoadItemList");
            _viewModel.IsListRefreshing = false;
        }

        protected virtual async void OnAutoSearch(System.Object sender, System.EventArgs args)
		{
            await ShowPleaseWait("MauiPostListPage OnAutoSearch");
            await LoadItemList(true);
		}

        private async void OnRefreshList(object sender, EventArgs e)
        {
            await LoadItemList(true);
            _viewModel.IsListRefreshing = false;
        }
        protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
        {
            await ShowPleaseWait("MauiPostListPage OnloadMoreItems");
            await LoadItemList(false);
        }
        private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Ignores a second selection while a detail page is still being opened.
            if (_loading) return;
            _loading = true;
            await ShowPleaseWait("MauiPostListPage OnItemSelected");            
            if (e.SelectedItem is PostModel selectedItem)
            {
                await ShowDetailPage(selectedItem);
            }
            else
            {
                // When the selection is not a PostModel, ShowDetailPage is never reached. This
                // branch therefore releases the guard and hides the overlay itself.
                _loading = false;
                await HidePleaseWait("MauiPostListPage OnItemSelected");
            }
        }

        protected async Task ShowDetailPage(PostModel selectedItem)
        {            
            // Subscribes before navigating. OnDataItemAddedNotification unsubscribes on the first
            // message, so each visit to a detail page listens for one update only.
            _messenger.Register<DataUpdatedNotification<PostModel>>(this, OnDataItemAddedNotification);
            // A null argument means a new post. It is built from the logged-in user and given the
            // view model's default approvers before the detail page opens.
            if (selectedItem == null)
            {
                var user = await _viewModel.GetLoggedInUser();
                var post = new PostModel(user);
                // Set the default approvers
                var approverList = _viewModel.GetDefaultApprovers();
                post.SetDefaultExternalApprovers(approverList);
                var page = new PostDetailPage(post);
                await Navigation.PushAsync(page);
            }
            else
            {
                await Navigation.PushAsync(new PostDetailPage(selectedItem));
            }
            // The guard is released only after PushAsync has completed.
            _loading = false;
            await HidePleaseWait("MauiPostListPage ShowDetailPage");
        }

        private async void OnAddPost(object sender, EventArgs e)
        {
            if (_loading) return;
            _loading = true;
            await ShowPleaseWait("MauiPostListPage AddPost");
            await ShowDetailPage(null);
            await HidePleaseWait("MauiPostListPage AddPost");
        }

        // This is a messaging receiver that is called when a new data item has just been added
        protected async void OnDataItemAddedNotification(object r, DataUpdatedNotification<PostModel> n)
        {
            // Unregisters right away, which pairs each registration in ShowDetailPage with a
            // single notification.
            _messenger.Unregister<DataUpdatedNotification<PostModel>>(this);
            if (n.WasUpdated)
            {                
            }
        }
	
        // This is for long-press on a post image - share the info about this post
        private async void OnPressHold(object sender, LongPressCompletedEventArgs e)
        {
            try
            {
                // The pressed view's BindingContext is the post shown in that row.
                var view = (Microsoft.Maui.Controls.View)sender;
                var item = view.BindingContext as PostModel;
                _viewModel.SetSelectedItem(item);
                // Just share post text
                await Share.Default.RequestAsync(new ShareTextRequest
                {
                    Text = item.titleText + ":\n " + item.contentText,
                    Title = "Share " + item.titleText,
                    Subject = "Jetty Post",
                    PresentationSourceBounds = new Rect(0, 0, 1, 1)
                });
            }
            catch (Exception ex)
            {
                // Any failure while reading the item or sharing it is logged and then shown to the
                // user.
                ErrLog.Log(ex);
                await App.DisplayAlert("Share Error", ex.Message, AppStrings.Button_OK);
            }
        }

        private async void OnItemShare(object sender, EventArgs e)
        {
            try
            {
                // The swipe item carries the row's post as its BindingContext.
                var swipeItem = (SwipeItem)sender;
                var item = swipeItem.BindingContext as PostModel;
                _viewModel.SetSelectedItem(item);
                // Just share post title and content
                await Share.Default.RequestAsync(new ShareTextRequest
                {
                    Text = item.titleText + ":\n " + HtmlUtil.StripTagsAndKeepFormat(item.content.raw, 0),
                    Title = "Share " + item.titleText,
                    Subject = "Jetty Post",
                    PresentationSourceBounds = new Rect(0, 0, 1, 1)
                });
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                await App.DisplayAlert("Share Error", ex.Message, AppStrings.Button_OK);
            }
        }

        private void OnTouched(object sender, TouchGestureCompletedEventArgs e)
        {

		}

        private async void OnItemDelete(object sender, EventArgs e)
        {            
            // The selection is set before asking, so SelectedItemName can fill the confirmation
            // prompt.
            _viewModel.SetSelectedItem(((SwipeItem)sender).BindingContext as PostModel);

            // Ask first
            string confirmDelete = string.Format(AppStrings.ConfirmDelete, _viewModel.SelectedItemName);
            var okToDelete = await DisplayMessagePopup(AppStrings.PleaseConfirm,
                                               confirmDelete,
                                               AppStrings.Button_Yes, AppStrings.Button_No);
            if (okToDelete)
            {
                await ShowPleaseWait("MauiPostListPage OnItemDelete");                
                // Passes the original sender so DeleteSelectedItem can read the post from the
                // swipe item again.
                await DeleteSelectedItem(sender,e);
            }       
        }

        protected async Task DeleteSelectedItem(object sender, EventArgs e)
        {
            
            var swipeItem = (SwipeItem)sender;
            var item = swipeItem.BindingContext as PostModel;
            _viewModel.SetSelectedItem(item);
            var success = await _viewModel.DeleteSelectedItem();
            // The list is reloaded whether or not the delete succeeded, so it matches the server
            // either way.
            await LoadItemList(true);
            await HidePleaseWait("MauiPostListPage DeleteSelectedItem");                
            if (!success)
            {
                // On failure, the last HTTP error's code is appended to the alert title and its
                // message to the alert body.
                var details = HttpUtil.GetLastErrorDetails();
                string msg = string.Format(AppStrings.ErrorDeletingItem, _viewModel.SelectedItemName);
                await App.DisplayAlert(AppStrings.Title_DeleteError + " " + details.code,
                                   msg + " " + details.message, AppStrings.Button_OK);
            }
        }
    }
}
