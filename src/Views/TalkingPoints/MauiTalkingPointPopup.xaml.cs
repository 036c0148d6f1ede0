/*
 * Shows a popup list of talking points bound to its own view model, filtered by the starting
 * search text and by top-level and sub-category pickers. When the popup first appears with an
 * empty list, it shows a wait indicator and loads items. Search, refresh and load-more handlers
 * all go through LoadItemList, which hides the wait indicator and clears the refreshing flag
 * afterwards. Picking an item or tapping back sends an ItemSelectedNotification through the
 * messenger and closes the popup.
 */
using CommunityToolkit.Maui.Core;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.ViewModels.TalkingPoints;
using System.Threading.Tasks;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Views;
using Jetty_Mobile.Resources.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Jetty_Mobile.Resources.Localization;

namespace Jetty_Mobile.Views.TalkingPoints
{


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MauiTalkingPointPopup : JettyPopupPage
    {
        /// <summary>
        /// Created with the page and used as its BindingContext, so the pickers, list and search
        /// bar all read and write this one instance.
        /// </summary>
        private readonly TalkingPointListPageViewModel _viewModel = new();
        public MauiTalkingPointPopup(string talkingPointFilter = "")
        {
            InitializeComponent();
            BindingContext = _viewModel;
            _viewModel.SearchBarText = talkingPointFilter;
            // With no categories, the picker is left unselected.
            if (_viewModel.TopLevelCategories.Count > 0)
            {
                TopLevelCategoryPicker.SelectedIndex = 0;
            }
        }

        protected override async void OnAppearing()
        {
            // Loads only on the first appearance or while nothing has loaded, so returning to the
            // popup keeps the current list.
            if (_viewModel.ListIsEmpty)
            {
                await ShowPleaseWait("MauiTalkingPointPopup OnAppearing");
                await LoadItemList();
            }
            base.OnAppearing();
        }

        protected async void ShowDetailPage(TalkingPointModel selectedItem)
        {
            await Navigation.PushAsync(new TalkingPointDetailPage(selectedItem));
        }

        /// <summary>
        /// Callers are expected to show the wait indicator first, because this method always hides
        /// it once the view model finishes loading.
        /// </summary>
        protected async Task LoadItemList(bool resetList = true)
        {
            await _viewModel.LoadItemList(resetList, 100, 50);
            await HidePleaseWait("MauiTalkingPointPopup LoadItemList");
            _viewModel.IsListRefreshing = false;
        }

        protected virtual async void OnAutoSearch(object sender, EventArgs args)
        {
            await ShowPleaseWait("MauiTalkingPointPopup OnAutoSearch");
            await LoadItemList();
        }
        private async void OnRefreshList(object sender, EventArgs e)
        {
            await LoadItemList();
            _viewModel.IsListRefreshing = false;
        }
        protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
        {
            await ShowPleaseWait("MauiTalkingPointPopup OnLoadMoreItems");
            // Passes false so the view model receives resetList = false when more items are
            // requested.
            await LoadItemList(false);
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is TalkingPointModel talkingPoint)
            {
                // The notification carries the chosen item and is sent with this popup as its
                // token.
                _messenger.Send(
                    new ItemSelectedNotification<TalkingPointModel>(talkingPoint),
                    this);
                CloseMe();
            }
        }

        private void OnTouched(object sender, TouchGestureCompletedEventArgs e)
        {
        }
        private void OnBackButtonTapped(object sender, EventArgs args)
        {
            // Sends a notification with no item, so listeners are told the popup closed without a
            // selection.
            _messenger.Send(
                new ItemSelectedNotification<TalkingPointModel>(), this);
            CloseMe();
        }

        private void OnTopCategoryIndexChanged(object sender, EventArgs e)
        {
            _viewModel.OnTopCategoryChange();
        }

        private void OnSubCategoryIndexChanged(object sender, EventArgs e)
        {
            _viewModel.OnSubCategoryChange();
        }
    }
}
