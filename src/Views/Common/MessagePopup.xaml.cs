using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;

using System;
using System.Threading.Tasks;

namespace Jetty_Mobile.Views.Common
{
    /// <summary>
    ///     A message with an OK button, or a question with OK and Cancel buttons (e.g. Yes/No).
    ///     GetResponse() answers true when OK is clicked, false when Cancel or the back button is.
    ///     Every caller shows MessagePopupType.Information; the type does not change the popup's look.
    /// </summary>
    public partial class MessagePopup : JettyPopupPage
    {
        TaskCompletionSource<bool> _tcs = new TaskCompletionSource<bool>();

        public MessagePopup(string title, string message, string ok, string cancel, MessagePopupType popupType)
        {
            InitializeComponent();
            TitleLabel.Text = title;
            MessageLabel.Text = message;
            OkButton.Text = ok;
            CancelButton.Text = cancel;
            CancelButton.IsVisible = !string.IsNullOrEmpty(cancel);
        }

        public MessagePopup(string title, string message, string ok, MessagePopupType popupType)
            : this(title, message, ok, null, popupType)
        {
        }

        protected override bool OnBackButtonPressed()
        {
            _tcs.TrySetResult(false);
            CloseMe();
            return AppConstants.DisableAndroidBackButton;
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            _tcs.TrySetResult(false);
            CloseMe();
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            _tcs.TrySetResult(true);
            CloseMe();
        }

        public Task<bool> GetResponse()
        {
            return _tcs.Task;
        }
    }
}
