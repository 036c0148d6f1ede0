/*
 * Shows a searchable, category-filtered list of talking points in a popup and reports which one
 * the user chose. The constructor binds the view model and seeds its search text. The list loads
 * on first appearance, and again on search, pull-to-refresh or load-on-demand, always through
 * LoadItemList. Tapping an item or the back button sends an ItemSelectedNotification and then
 * closes the popup.
 */
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.ViewModels.TalkingPoints;
using Mopups.Pages;
using Telerik.Maui.Controls.Compatibility.Common;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.Views.TalkingPoints
{

    public partial class PopupSelectTalkingPoints : JettyPopupPage
    {
        TalkingPointListPageViewModel _viewModel = new TalkingPointListPageViewModel();
        protected JettyRadListView _itemListView = null;

        public PopupSelectTalkingPoints(string talkingPointFilter = "")
		{
			InitializeComponent();
            BindingContext = _viewModel;
            _viewModel.SearchBarText = talkingPointFilter;

            // Only select the first top-level category when there is one, since index 0 is out of
            // range on an empty picker.
            if (_viewModel.TopLevelCategories.Count > 0)
            {
                TopLevelCategoryPicker.SelectedIndex = 0;
            }
        }

        protected override void OnAppearing()
        {
            // On iOS, more items load only on an explicit request; elsewhere they load
            // automatically while scrolling.
            if (_isIOS == true)
            {
                ItemList.LoadOnDemandMode = LoadOnDemandMode.Manual;
            }
            else
            {
                ItemList.LoadOnDemandMode = LoadOnDemandMode.Automatic;
            }

            // Load only when the list is empty, so showing the popup again keeps the items it
            // already has.
            if (_viewModel.ListIsEmpty)
            {
                ShowPleaseWait();
                LoadItemList();
            }
			base.OnAppearing();
        }

		protected async void ShowDetailPage(TalkingPointModel selectedItem)
		{
			await Navigation.PushAsync(new TalkingPointDetailPage(selectedItem));
		}

		/// <summary>
		/// Every trigger ends here, which hides the wait indicator and stops any refresh or swipe
		/// animation once loading finishes.
		/// </summary>
		protected virtual async void LoadItemList(bool resetList = true)
		{
			await _viewModel.LoadItemList(resetList, 100, 50);
			HidePleaseWait();
			ItemList.EndRefresh(false);
			ItemList.EndItemSwipe(false);
		}

		protected virtual void OnAutoSearch(object sender, EventArgs args)
		{
			ShowPleaseWait();
			LoadItemList();
		}

		void OnListItemTapped(Object sender, ItemTapEventArgs e)
		{
			TalkingPointModel selectedItem = e.Item as TalkingPointModel;

			// Sends the tapped item; it is null if the tapped item is not a TalkingPointModel.
			_messenger.Send<ItemSelectedNotification<TalkingPointModel>>(new ItemSelectedNotification<TalkingPointModel>(selectedItem), this);
			CloseMe();
		}

		void OnItemListRefreshRequested(Object sender, PullToRefreshRequestedEventArgs e)
		{
			ShowPleaseWait();
			LoadItemList();
		}

        void OnItemListLoadOnDemand(Object sender, EventArgs e)
		{
			ShowPleaseWait();
			// Passes false so the current list is kept rather than reset.
			LoadItemList(false);
		}

		void OnBackButtonTapped(Object sender, EventArgs args)
		{
			// Unlike a tap, this sends a notification built without any item.
			_messenger.Send<ItemSelectedNotification<TalkingPointModel>>(new ItemSelectedNotification<TalkingPointModel>(), this);
			CloseMe();
		}

        void OnTopCategoryIndexChanged(object sender, EventArgs e)
		{
			_viewModel.OnTopCategoryChange();
		}

		void OnSubCategoryIndexChanged(object sender, EventArgs e)
		{
            _viewModel.OnSubCategoryChange();
		}
	}
}
