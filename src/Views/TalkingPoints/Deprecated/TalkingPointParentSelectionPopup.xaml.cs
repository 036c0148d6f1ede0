using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.ViewModels.TalkingPoints;
using System;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.Views.TalkingPoints
{
    //*** Models a XAML popup window which allows users to search and select a Parent for talking points
    public partial class TalkingPointParentSelectionPopup : JettyPopupPage
    {
        //*** Attributes
        JettyRadListView _listView = null;
        TalkingPointParentSelectionPopupViewModel _viewModel = new TalkingPointParentSelectionPopupViewModel();

        //*** vCon / vDecon ---------------------------------------------------
        public TalkingPointParentSelectionPopup()
        {
            InitializeComponent();
            BindingContext = _viewModel;
        }

        /// <summary>
        /// This runs on every disappearance, including after a tap has already sent a selection, so
        /// recipients can get an empty notification right after the real one.
        /// </summary>
        protected override void OnDisappearing()
        {
            //*** Notify recipient that the popup is closing
            _messenger.Send(new ItemSelectedNotification<TalkingPointParentModel>(), this);

            //*** Allow base class to do its thing
            base.OnDisappearing();
        }

        //*** Event handlers -------------------------------------------------
        private void OnAutoSearch(object sender, EventArgs args)
        {
            //*** Filter the title list, binds to list source
            _viewModel.FilterParents();
        }

        private void OnListItemTapped(object sender, Telerik.Maui.Controls.Compatibility.DataControls.ListView.ItemTapEventArgs e)
        {
            //*** Build a message to notify recipient of user's selection           
            TalkingPointParentModel selectedParent = e.Item as TalkingPointParentModel;
            // If the tapped item is not a TalkingPointParentModel, the notification carries null.
            _messenger.Send(new ItemSelectedNotification<TalkingPointParentModel> (selectedParent), this);
            
            //*** User has chosen / valid course, leave popup
            CloseMe();
        }

        private void OnListRefreshRequested(object sender, Telerik.Maui.Controls.Compatibility.DataControls.ListView.PullToRefreshRequestedEventArgs e)
        {
            // Keep the list view so its refresh indicator can be ended once the download finishes;
            // if the sender is another type, this code never ends it.
            _listView = sender as JettyRadListView;
            DownloadList();
        }

        private async void DownloadList()
        {
            await _viewModel.DownloadList();
            if (_listView != null)
            {
                // Called only after the download task completes.
                _listView.EndRefresh(false);
            }
        }

        private void OnBackButtonTapped(object sender, EventArgs args)
        {
            CloseMe();
        }
    }
}
