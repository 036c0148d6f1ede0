using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Views.Common;
using Mopups.Pages;
using Mopups.Services;
using Microsoft.Maui.Platform;

namespace Jetty_Mobile.Views
{
    /// <summary>
    ///     This base view class contains common setup and methods for use in content views.
    /// </summary>
    public class JettyContentView : ContentView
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
        ///     Messenger for application-wide message passing.
        /// </summary>
        protected IAppMessenger _messenger => App.Messenger;

        /// <summary>
        ///     Get the width of the screen in pixels
        /// </summary>
        protected static double _screenWidth => AppDimensions.ScreenWidth;

        /// <summary>
        ///     Get the height of the screen in pixels
        /// </summary>
        protected static double _screenHeight => AppDimensions.ScreenHeight;

        /// <summary>
        ///     Get the orientation of the device in landscape mode.
        /// </summary>
        protected bool _isLandscape => (DeviceDisplay.Current.MainDisplayInfo.Orientation == DisplayOrientation.Landscape);

        /// <summary>
        ///     Get the orientation of the device in portrait mode.
        /// </summary>
        protected bool _isPortrait => !_isLandscape;

        /// <summary>
        ///     Get a copy of the app's main page.
        /// </summary>
        protected AppMainPage _mainPage => App.AppMainPage as AppMainPage;

        /// <summary>
        ///     Gets a value that determines the ability to swipe and show the Flyout or hide the Flyout.
        /// </summary>
        protected bool MainPageGestureIsEnabled
        {
            get => _mainPage != null && _mainPage.IsGestureEnabled;
            set
            {
                if (_mainPage != null)
                {
                    _mainPage.IsGestureEnabled = value;
                }
            }
        }

        /// <summary>
        ///     Get a flag indicating the open/close state of the sidemenu.
        /// </summary>
        protected bool _sideMenuIsOpen => (_mainPage != null && _mainPage.IsPresented);

        /// <summary>
        ///     A gesture recognizer to detect taps on the main page.
        /// </summary>
        TapGestureRecognizer _tapgesture = null;

        /// <summary>
        ///     Constructor.
        /// </summary>
        public JettyContentView()
        {
            BackgroundColor = AppColors.AppBackground;
        }

        /// <summary>
        ///     Called when the page is navigated to.
        /// </summary>
        protected void OnNavigatedTo(NavigatedToEventArgs args)
        {
        }

        /// <summary>
        ///     Called when the page is navigated from.
        /// </summary>
        protected void OnNavigatingFrom(NavigatingFromEventArgs args)
        {
        }

        /// <summary>
        ///     Called when the page appears.
        /// </summary>
        protected virtual void OnAppearing()
        {
            if (_mainPage != null)
            {
                _mainPage.IsPresentedChanged += OnMainPageIsPresentedChanged;
            }

            // To allow for Page background click-to-dismiss, we add a tap gesture to 
            // the page background, but we check each time that it hasn't already been
            // set up to avoid multiple gesture recognizers from being hooked up.
            if (_tapgesture == null)
            {
                _tapgesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                _tapgesture.Tapped += OnBackgroundTapped;
                Content.GestureRecognizers.Add(_tapgesture);
            }
        }

        /// <summary>
        ///     Called when the page is about to disappear.
        /// </summary>
        protected void OnDisappearing()
        {
            if (_mainPage != null)
            {
                _mainPage.IsPresentedChanged -= OnMainPageIsPresentedChanged;
            }
        }

        /// <summary>
        ///     Called when the presented state of the main page changes.
        /// </summary>
        protected virtual void OnMainPageIsPresentedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        ///     Called when the screen background is tapped.
        /// </summary>
        protected virtual void OnBackgroundTapped(object sender, TappedEventArgs e)
        {
            #region Hide the keyboard when the user taps on the page background

            try
            {
#if ANDROID
                // Get a copy of the platform's current activity
                Android.App.Activity activity = Platform.CurrentActivity;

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

            #endregion
        }

        /// <summary>
        ///     Called when a hardware button is pressed.
        /// </summary>
        protected bool OnBackButtonPressed()
        {
            // Handle app back navigation.
            HandleBackButtonPress();

            #region Determine the platform and return a status flag

            if (AppConstants.DisableAndroidBackButton)
            {
                // Disable further processing of the software keys
                return true;
            }
            else
            {
                // Don't disable further processing of the software keys
                return false;
            }

            #endregion
        }

        /// <summary>
        ///     Opens the side-menu.
        /// </summary>
        protected virtual void OpenSideMenu()
        {
            if (_mainPage != null)
            {
                _mainPage.IsPresented = true;
            }
        }

        /// <summary>
        ///     Closes the side-menu.
        /// </summary>
        protected virtual void CloseSideMenu()
        {
            if (_mainPage != null)
            {
                _mainPage.IsPresented = false;
            }
        }

        /// <summary>
        ///     Handles the user's hitting the back button.
        /// </summary>
        public virtual void HandleBackButtonPress()
        {
            // See if this is the last page in the navigation stack. In that case we just 
            // show the main menu, otherwise we allow a normal pop operation.
            if (Navigation.NavigationStack.Count == 1)
            {
                App.DisplayMainMenu();
            }
            else
            {
                CloseMe();
            }
        }
        /// <summary>
        /// Displays the specified popup.
        /// </summary>
        /// <param name="page">The popup to display.</param>
        /// <param name="animate">`true` to animate the page appearance, otherwise `false`.</param>
        protected virtual async Task ShowPopup(PopupPage page, bool animate = true)
        {
            await MopupService.Instance.PushAsync(page, animate);
        }
        /// <summary>
        ///     Displays a save-changes popup allowing the user to choose whether to save the current
        ///     "dirty" page content or discard the changes.
        /// </summary>
        public Task<Helpers.Enums.SaveDataResponse> ShowSaveChangesPopup()
        {
            // Create a task completion source object
            var tcs = new TaskCompletionSource<Helpers.Enums.SaveDataResponse>();

            // Get back to the UI thread to do the UI work
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Create the popup page
                var popup = new SaveChangesPopup();

                // Show the popup
                await MopupService.Instance.PushAsync(popup, true);

                // Get the user's response
                var response = await popup.GetResponse();

                // Set the Task response
                tcs.SetResult(response);
            });

            // Return the TaskCompletionSource as a task to callers
            return tcs.Task;
        }

        /// <summary>
        ///     Creates the 'titled banner-like' element at the top of the page.
        /// </summary>
        protected virtual View CreateTitleView()
        {
            return new JettyLabel
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 0),
                TextColor = AppColors.NavBarText,
                FontSize = AppDimensions.NavBarFontSize,
                BindingContext = this
            };
        }

        /// <summary>
        ///     Displays a logout confirmation popup.
        /// </summary>
        protected virtual async void ShowConfirmLogoutDialogAsync()
        {
            bool okToLogout = await DisplayMessagePopup(AppStrings.AppName, AppStrings.ConfirmLogout,
                AppStrings.Button_Yes, AppStrings.Button_No);

            if (okToLogout)
            {
                // Send user back to login page
                App.AppMainPage = new Jetty_Mobile.Views.Login.LoginPage();
            }
        }

        /// <summary>
        ///     Displays an exit confirmation popup.
        /// </summary>
        protected virtual async void ShowConfirmExitDialogAsync()
        {
            bool answer = await DisplayMessagePopup(AppStrings.AppName, AppStrings.ConfirmExit,
                AppStrings.Button_Yes, AppStrings.Button_No);

            if (answer)
            {
                CloseMe();
            }
        }

        /// <summary>
        ///     Prevents the user from being able to open the sidemenu using a gesture.
        /// </summary>
        protected void DisableSideMenu()
        {
            if (_mainPage != null)
            {
                _mainPage.IsGestureEnabled = false;
            }
        }

        /// <summary>
        ///     Allows the user to open the sidemenu by using a gesture.
        /// </summary>
        protected void EnableSideMenu()
        {
            if (_mainPage != null)
            {
                _mainPage.IsGestureEnabled = true;
            }
        }

        /// <summary>
        ///     Toggles the open flag for the sidemenu.
        /// </summary>
        protected void ToggleSideMenu()
        {
            if (_mainPage != null)
            {
                _mainPage.IsPresented = (_mainPage.IsPresented == true) ? false : true;
            }
        }

        /// <summary>
        ///     Opens the sidemenu.
        /// </summary>
        protected void ShowSideMenu()
        {
            if (_mainPage != null)
            {
                _mainPage.IsPresented = true;
            }
        }

        /// <summary>
        ///     Closes the sidemenu.
        /// </summary>
        protected void HideSideMenu()
        {
            if (_mainPage != null)
            {
                _mainPage.IsPresented = false;
            }
        }

        /// <summary>
        ///     A convenience/helper method that awaits the `ShowPleaseWait` method.
        /// </summary>
        protected async Task ShowPleaseWait(string task, string message = null)
        {
            await WaitNotificationManager.ShowPleaseWait(task, message);
        }

        /// <summary>
        ///     A convenience/helper method that awaits the `HidePleaseWait` method.
        /// </summary>
        protected async Task HidePleaseWait(string task)
        {
            await WaitNotificationManager.HidePleaseWait(task);
        }

        /// <summary>
        ///     Method used to close a popup after the user has finished with it.
        /// </summary>
        protected virtual void CloseMe()
        {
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

                // Get the user's response
                var response = await page.GetResponse();

                // Set the Task response
                tcs.SetResult(response);
            });

            // Return the TaskCompletionSource as a task to callers
            return tcs.Task;
        }

        /// <summary>
        ///     Displays a message popup with a single caption button. This method is intended for simple notifications.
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

                // Get the user's response
                var response = await page.GetResponse();

                // Set the Task response
                tcs.SetResult(response);
            });

            // Return the TaskCompletionSource as a task to callers
            return tcs.Task;
        }

        /// <summary>
        ///     Displays a toast popup to present transient informative messages to the user
        /// </summary>
        /// <param name="message">The information to present to the user.</param>
        /// <param name="toastType">The type of toast to display (changes the icon and colors).</param>
        /// <param name="displayMillis">The number of milliseconds the toast should remain visible.</param>
        public async void ShowToast(string message,
            Helpers.Enums.ToastStyle toastType = Helpers.Enums.ToastStyle.Information, int displayMillis = 3000)
        {
            // Create the toast
            var toast = new ToastPopup(message, toastType, displayMillis);

            // Show the toast (no response is expected)
            await MopupService.Instance.PushAsync(toast, true);
        }

        /// <summary>
        ///     Method used to update a field's value.
        /// </summary>
        /// <typeparam name="T">Data Type</typeparam>
        /// <param name="backingField">Backing field</param>
        /// <param name="value">New value</param>
        /// <param name="propertyName">Property Name</param>
        protected void SetValue<T>(ref T backingField, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            backingField = value;
            OnPropertyChanged(propertyName);
        }
    }
}
