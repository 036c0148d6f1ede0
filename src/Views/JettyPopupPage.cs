using Jetty_Mobile.Helpers.AppMessaging;
using Mopups.Services;
using Microsoft.Maui.Platform;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Views.Common;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Autofac;

namespace Jetty_Mobile.Views
{
    /// <summary>
    ///     This class serves as the parent class for most application popups.
    ///     It handles common setup for popup pages and provides common methods for use
    ///     by clients of this class. Changes or additions to this code will therefore
    ///     affect all popup pages of this nature globally.
    /// </summary>
    /// <remarks>
    ///     Notes:
    ///     Keyboard support. This class gets notifications from the application messenger
    ///     about the shown/hidden status of the keyboard.
    /// </remarks>
    public class JettyPopupPage : PopupPage, INotifyPropertyChanged
    {
        /// <summary>
        ///     Returns true if running on Android.
        /// </summary>
        protected bool _isAndroid => DeviceInfo.Platform == DevicePlatform.Android;

        /// <summary>
        ///     Returns true if running on iOS.
        /// </summary>
        protected bool _isIOS => DeviceInfo.Platform == DevicePlatform.iOS;

        /// <summary>
        ///     The FX theme in effect (light/dark).
        /// </summary>
        protected AppTheme _currentTheme => Microsoft.Maui.Controls.Application.Current.RequestedTheme;

        /// <summary>
        ///     Gets a reference to the application-wide messenger.
        /// </summary>
        protected IAppMessenger _messenger => App.Messenger;

        /// <summary>
        ///     Gets the width of the screen in pixels.
        /// </summary>
        protected double _screenWidth => AppDimensions.ScreenWidth;

        /// <summary>
        ///     Gets the height of the screen in pixels.
        /// </summary>
        protected double _screenHeight => AppDimensions.ScreenHeight;

        /// <summary>
        ///     A holding place for the page background color.
        ///     This will be modified dynamically depending on the keyboard state.
        /// </summary>
        protected Microsoft.Maui.Graphics.Color _saveBackgroundColor { get; set; } = Colors.Transparent;

        /// <summary>
        ///     A holding place for the page background margin values.
        ///     This will be modified dynamically depending on the keyboard state.
        /// </summary>
        protected Thickness _saveMargin { get; set; }

        /// <summary>
        ///     Constructor.
        /// </summary>
        public JettyPopupPage()
        {
            // We'll be exiting on background click, so close the keyboard
            BackgroundClicked += OnBackgroundClicked;

            // Full-screen semi-transparent background 
            BackgroundColor = AppColors.DimBackground;

            // Background clicks are handled below
            CloseWhenBackgroundIsClicked = false;

            // True for Android to disable full-screen mode, so the sys menubar can show. False
            // for Android causes the content view to be drawn behind the native sysmenu bar.
            HasSystemPadding = (_isAndroid) ? true : false;

            // Set the Animation effect to use when the popup page appears
            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.2,
                ScaleOut = 0.8,
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinIn,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };
        }

        /// <summary>
        ///     Called when the software keyboard is hidden.
        /// </summary>
        protected virtual void OnKeyboardHidden(object sender, EventArgs e)
        {
            // Restore the background color and its margins
            BackgroundColor = _saveBackgroundColor;
            Content.Margin = _saveMargin;
        }

        /// <summary>
        ///      Called when the software keyboard is shown.
        /// </summary>
        protected virtual void OnKeyboardShown(object sender, EventArgs e)
        {
            // Save the current background color and margins
            _saveBackgroundColor = BackgroundColor;
            _saveMargin = Content.Margin;

            // Update the background to the AppBackground color
            BackgroundColor = AppColors.AppBackground;
        }

        /// <summary>
        ///     Called when the popup is shown.
        /// </summary>
        protected override async Task OnAppearingAnimationEndAsync()
        {
            await base.OnAppearingAnimationEndAsync();
        }

        /// <summary>
        ///      Called when the popup is shown (synchronous version).
        /// </summary>
        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
        }

        /// <summary>
        ///     Called when the popup is about to appear.
        /// </summary>
        protected override void OnAppearing()
        {
            // Hookup a keyboard event handlers
            _messenger.Register<KeyboardShownNotification>(this, OnKeyboardShownNotification);
            _messenger.Register<KeyboardHiddenNotification>(this, OnKeyboardHiddenNotification);
            
            // Complete the process
            base.OnAppearing();
        }

        /// <summary>
        /// Called when the popup is about to disappear.
        /// </summary>
        protected override void OnDisappearing()
        {
            _messenger.Unregister<KeyboardShownNotification>(this);
            _messenger.Unregister<KeyboardHiddenNotification>(this);
            base.OnDisappearing();
        }

        /// <summary>
        ///     Called when the screen's size changes.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        ///     Handles messenger notifications to detect when the keyboard is shown.
        /// </summary>
        private void OnKeyboardShownNotification(object s, KeyboardShownNotification n)
        {
            OnKeyboardShown(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Handles messenger notifications to detect when the keyboard is hidden.
        /// </summary>
        private void OnKeyboardHiddenNotification(object s, KeyboardHiddenNotification n)
        {
            Content.IsVisible = false;
            Dispatcher.StartTimer(TimeSpan.FromMilliseconds(5), () =>
            {
                Content.IsVisible = true;
                return false;
            });

            OnKeyboardHidden(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Called when the user clicks the app logo at the popup's top. 
        ///     This method is overridden in derived classes.
        /// </summary>
        protected virtual void OnAppIconTapped(object sender, EventArgs args)
        {
        }

        /// <summary>
        ///     Called when the user clicks the X in the lower-right corner of the popup.
        /// </summary>
        protected virtual void OnBackIconTapped(object sender, EventArgs args)
        {
            HandleBackButtonPress();
        }

        /// <summary>
        ///      Handles the back button press on the popup.
        /// </summary>
        protected virtual void HandleBackButtonPress()
        {
            // Close the popup
            CloseMe();
        }

        /// <summary>
        ///     Called when the user clicks the popup background (i.e. the region outside the 
        ///     popup's border).
        /// </summary>
        protected virtual void OnBackgroundClicked(object sender, EventArgs args)
        {
            // Hide the keyboard
            try
            {
#if ANDROID
                // Get a copy of the platform's current activity
                var activity = Platform.CurrentActivity;

                // See if a control currently has the focus
                if (activity.CurrentFocus != null)
                {
                    // Hide the keyboard
                    activity.HideKeyboard(activity.CurrentFocus);
                }
#endif
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
        }

        /// <summary>
        ///      Called when the page is about to close.
        /// </summary>
        protected virtual async void CloseMe()
        {
            // Close the popup
            await MopupService.Instance.RemovePageAsync(this, true);
        }

        /// <summary>
        ///     Displays a save-changes popup allowing the user to choose whether to save the current
        ///     "dirty" page content or discard the changes.
        /// </summary>
        public Task<SaveDataResponse> ShowSaveChangesPopup()
        {
            // Create a task completion source object
            var tcs = new TaskCompletionSource<SaveDataResponse>();

            // Get back to the UI thread to do the UI work
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Create the popup page
                var popup = new SaveChangesPopup();

                // Show the popup
                await MopupService.Instance.PushAsync(popup, true);

                // Get the response
                var response = await popup.GetResponse();

                // Set the Task response
                tcs.SetResult(response);
            });

            // Return the TaskCompletionSource as a task to callers
            return tcs.Task;
        }

        /// <summary>
        ///     A convenience/helper method that awaits the `ShowPleaseWait` method.
        /// </summary>
        protected async Task ShowPleaseWait(string task = "", string message = null)
        {
            await WaitNotificationManager.ShowPleaseWait(task, message);
        }

        /// <summary>
        ///     A convenience/helper method that awaits the `HidePleaseWait` method.
        /// </summary>
        protected async Task HidePleaseWait(string task = "")
        {
            await WaitNotificationManager.HidePleaseWait(task);
        }

        /// <summary>
        ///     Displays a message popup with 2 caption buttons. This methods is intended for yes/no confirmations.
        /// </summary>
        public Task<bool> DisplayMessagePopup(string title, string message, string okCaption, string cancelCaption)
        {
            // Create a task completion source object
            var tcs = new TaskCompletionSource<bool>();

            // Get back to the UI thread to do the UI work
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Create a MessagePopup object
                var page = new MessagePopup(title, message, okCaption, cancelCaption,
                    Helpers.Enums.MessagePopupType.Information);

                // Show the popup
                await MopupService.Instance.PushAsync(page, true);

                // Get the response
                var response = await page.GetResponse();

                // Set the Task response
                tcs.SetResult(response);
            });

            // Return the TaskCompletionSource as a task to callers
            return tcs.Task;
        }

        /// <summary>
        ///     Displays a message popup with a single caption button. This methods is intended for simple notifications.
        /// </summary>
        public Task<bool> DisplayMessagePopup(string title, string message, string okCaption)
        {
            // Create a task completion source object
            var tcs = new TaskCompletionSource<bool>();

            // Get back to the UI thread to do the UI work
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Create a MessagePopup object
                var page = new MessagePopup(title, message, okCaption, Helpers.Enums.MessagePopupType.Information);

                // Show the popup
                await MopupService.Instance.PushAsync(page, true);

                // Get the response
                var response = await page.GetResponse();

                // Set the Task response
                tcs.SetResult(response);
            });

            // Return the TaskCompletionSource as a task to callers
            return tcs.Task;
        }

        /// <summary>
        ///     Method used to update a field's value.
        /// </summary>
        /// <typeparam name="T">Data Type</typeparam>
        /// <param name="backingField">Backing field</param>
        /// <param name="value">New value</param>
        /// <param name="propertyName">Property Name</param>
        protected void SetValue<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
        {
            backingField = value;
            OnPropertyChanged(propertyName);
        }
    }
}
