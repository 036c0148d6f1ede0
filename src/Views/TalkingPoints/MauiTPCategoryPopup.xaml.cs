/*
 * Shows a list of talking point categories for the user to pick from. Categories whose ids are in
 * the exclusion list get a gray row and cannot be picked. A valid pick sends an
 * ItemSelectedNotification carrying the category, then closes the popup. Refresh, auto-search and
 * load-more all reload the list through the shared view model. The add button opens a nested add
 * popup on the same view model and waits for its result; on success the list reloads, and on
 * failure an alert shows the returned text.
 */
using CommunityToolkit.Maui.Core;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.Views;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services;
using Jetty_Mobile.ViewModels.TalkingPoints;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using Mopups.Interfaces;
using Mopups.Pages;
using Mopups.Services;
using System.Threading.Tasks;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.Views.TalkingPoints
{
	 public partial class MauiTPCategoryPopup : JettyPopupPage
    {
        TalkingPointCategorySelectionPopupViewModel _viewModel;
        /// <summary>
        /// exclusionList goes to the view model, whose excludeList is later checked both when a row
        /// is picked and when a row is drawn. canAdd only sets ShowAddButton.
        /// </summary>
        public MauiTPCategoryPopup(List<int> exclusionList, bool canAdd = true)
        {
            _viewModel = new TalkingPointCategorySelectionPopupViewModel(exclusionList);
            _viewModel.ShowAddButton = canAdd;

            InitializeComponent();
            BindingContext = _viewModel;
        }

        protected override void OnDisappearing()
        {
            // Sends a notification with no item every time the popup goes away. When a pick
            // already sent one, listeners therefore get this empty one after the item.
            _messenger.Send(new ItemSelectedNotification<CategoryModel>(), this);
            base.OnDisappearing();
        }

        protected virtual async void OnAutoSearch(object sender, EventArgs args)
        {
            await DownloadList();
        }

        async Task DownloadList()
        {
            await _viewModel.DownloadList();
        }

        async void OnRefreshList(object sender, EventArgs e)
        {
            await DownloadList();
            // Clears the pull-to-refresh indicator only once the download has finished.
            _viewModel.IsListRefreshing = false;
        }


        protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
        {
            await DownloadList();
        }


        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Picking an excluded category does nothing, and the popup stays open.
            if (e.SelectedItem is CategoryModel thisItem
            && !_viewModel.excludeList.Contains(thisItem.id))
            {
                _messenger.Send(new ItemSelectedNotification<CategoryModel>(thisItem), this);
                CloseMe();
            }
        }

        private void OnTouched(object sender, TouchGestureCompletedEventArgs e)
        {

        }

        void OnBackButtonTapped(object sender, EventArgs args)
        {
            CloseMe();
        }

        protected async void OnAddTapped(object sender, EventArgs e)
        {
            PopupTextBoxResult popResponse = await ShowAddCategoryPopup();

            // Yes means the save worked, so the list reloads to include the new category. Invalid
            // shows popResponse.Text, which the add popup fills with a save message string. No and
            // Cancel do nothing.
            switch(popResponse.UserSelectionResult)
            {
                case SaveDataResponse.Yes:
                    await ShowPleaseWait("MauiTPCategoryPopup OnAddTapped");
                    await DownloadList();
                    await HidePleaseWait("MauiTPCategoryPopup OnAddTapped");
                    break;
                case SaveDataResponse.Invalid:
                    await App.DisplayAlert(AppStrings.Title_CreateError, popResponse.Text, AppStrings.Button_OK);
                    break;
                case SaveDataResponse.No:
                    break;
                case SaveDataResponse.Cancel:
                    break;
            }                
        }

        private void Grid_Loaded(object sender, EventArgs e)
        {
            Grid thisGrid = sender as Grid;
            // The cast assumes every row's BindingContext is a CategoryModel.
            CategoryModel cat = (CategoryModel)thisGrid.BindingContext;
            if(_viewModel.excludeList.Contains(cat.id))
            {
                thisGrid.BackgroundColor = AppColors.Gray;
            }
        }

        public Task<PopupTextBoxResult> ShowAddCategoryPopup()
        {
            var tcs = new TaskCompletionSource<PopupTextBoxResult>();
            // The add popup is pushed and awaited on the main thread. tcs passes that result to
            // the caller's task, which completes only when the add popup returns a response.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                var popup = new TalkingPointCategoryAddPopup(_viewModel);
                await MopupService.Instance.PushAsync(popup);

                // Wait until user selects an option
                var response = await popup.GetResponse();
                tcs.SetResult(response);
            });
            return tcs.Task;
        }
    }
}
