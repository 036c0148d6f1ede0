/*
 * Shows account details and lets the user change the auto-save setting and refresh cached data.
 * The page builds and binds its own view model, fetches details on first appearance behind a wait
 * indicator, and refreshes the toolbar after loading or saving the setting.
 */
using Jetty_Mobile.DeviceDB;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Models.MyAccount;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.MyAccount;

namespace Jetty_Mobile.Views.MyAccount
{
    public partial class MyAccountPage : BaseDetailPage<MyAccountModel, MyAccountPageViewModel>
    {
        public MyAccountPage()
        {
            InitializeComponent();

            _viewModel = new MyAccountPageViewModel();

            BindingContext = _viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // A non-null saved item means details are already loaded, so returning to the page
            // skips the fetch.
            if (_viewModel.SavedItem == null)
            {
                await ShowPleaseWait(nameof(MyAccountPage) + " OnAppearing");

                // Not awaited; this call hides the wait indicator once loading ends.
                GetMyAccountDetail();
            }
        }

        private async void GetMyAccountDetail()
        {
            await _viewModel.GetMyAccountDetail();

            UpdateToolbar();

            await HidePleaseWait(nameof(MyAccountPage) + " GetMyAccountDetails");
        }

        private void OnAutoSaveToggled(object sender, ToggledEventArgs e)
        {
            _viewModel.SaveAutoSaveSetting();

            UpdateToolbar();
        }

        private void OnAutoSaveTapped(object sender, TappedEventArgs e)
        {
            _viewModel.ToggleAutoSaveSetting();
        }

        private async void OnRefreshCacheClicked(object sender, System.EventArgs e)
        {
            // The flag blocks a second refresh while one is still running.
            if (!_viewModel.UpdatingCache)
            {
                _viewModel.UpdatingCache = true;

                // User details are refreshed before the local cache tables.
                await AppSettings.RefreshUserDetails();

                await LocalTables.RefreshCache();

                await App.DisplayAlert(AppStrings.AppName, AppStrings.Cache_Updated_Message, AppStrings.Button_OK);
                
                _viewModel.UpdatingCache = false;
            }
        }
    }
}
