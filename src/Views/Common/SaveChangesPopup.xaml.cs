/*
 * Asks the user whether to save changes and hands their choice back as an awaitable result. Each
 * of the three buttons and the Android back button sets one shared completion source, then closes
 * the popup. The caller awaits GetResponse.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Views.Common;

using Microsoft.Maui.Controls;

using System;
using System.Threading.Tasks;

namespace Jetty_Mobile.Views.Common
{
    public partial class SaveChangesPopup : JettyPopupPage
    {
        /// <summary>
        /// TrySetResult keeps only the first result, so a second tap before closing cannot throw.
        /// </summary>
        TaskCompletionSource<SaveDataResponse> _tcs = new TaskCompletionSource<SaveDataResponse>();
        public SaveChangesPopup()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Pressing back counts as Cancel.
            _tcs.TrySetResult(SaveDataResponse.Cancel);
            CloseMe();
            return AppConstants.DisableAndroidBackButton;
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            _tcs.TrySetResult(SaveDataResponse.Cancel);
            CloseMe();
        }

        private void OnNoClicked(object sender, EventArgs e)
        {
            _tcs.TrySetResult(SaveDataResponse.No);
            CloseMe();
        }

        private void OnYesClicked(object sender, EventArgs e)
        {
            _tcs.TrySetResult(SaveDataResponse.Yes);
            CloseMe();
        }

        public Task<SaveDataResponse> GetResponse()
        {
            // The task stays pending until one of the handlers above sets a result.
            return _tcs.Task;
        }
    }
}
