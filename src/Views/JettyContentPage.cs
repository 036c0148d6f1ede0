using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Views;
using Mopups.Pages;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Views.Menus;
using Jetty_Mobile.Views.Login;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Views.Common;
using Microsoft.Maui.Platform;
#if ANDROID
using Android.Content;
#endif
using Microsoft.Maui.ApplicationModel;
using Mopups.Services;
using Jetty_Mobile.Helpers.AppMessaging;
using Microsoft.Maui.Layouts;

namespace Jetty_Mobile.Views;

public class JettyContentPage : ContentPage
{
	//Class variables
	//===============
	protected	bool				_isAndroid				{ get => DeviceInfo.Platform == DevicePlatform.Android; }
	protected	bool				_isIOS					{ get => DeviceInfo.Platform == DevicePlatform.iOS; }

	protected	IAppMessenger		_messenger				{ get => App.Messenger;}
	protected	static double		_screenWidth			{ get => AppDimensions.ScreenWidth; }
	protected	static double		_screenHeight			{ get => AppDimensions.ScreenHeight; }
	protected	bool				_isLandscape			{ get => DeviceDisplay.Current.MainDisplayInfo.Orientation == DisplayOrientation.Landscape; }
	protected	bool				_isPortrait				{ get => !_isLandscape; }

	protected	AppMainPage			_mainPage				{ get => App.AppMainPage as AppMainPage; }
	protected	bool				MainPageGestureIsEnabled{ get =>  _mainPage is not null && _mainPage.IsGestureEnabled; set { if (_mainPage is not null)  _mainPage.IsGestureEnabled = value; } }
	protected	bool				_sideMenuIsOpen			{ get => _mainPage is not null && _mainPage.IsPresented;}

	TapGestureRecognizer _tapgesture = null;

	//Constructor
	//===========
	public JettyContentPage()
	{
		NavigationPage.SetTitleView(this, CreateTitleView());
		BackgroundColor = AppColors.AppBackground;
		IconImageSource = AppImages.AppHamburger;
		HideSoftInputOnTapped = true;
	}

	//Navigation
	//==========
	protected override async void OnNavigatedTo(NavigatedToEventArgs args)
	{
		try
		{
			base.OnNavigatedTo(args);
		}
		catch (Exception ex)
		{
			await App.DisplayAlert("OnNavigatedTo Error", ex.Message, "OK");
		}
	}

	protected override async void OnNavigatingFrom(NavigatingFromEventArgs args)
	{
		try
		{
			base.OnNavigatingFrom(args);
		}
		catch (Exception ex)
		{
			await App.DisplayAlert("OnNavigatingFrom Error", ex.Message, "OK");
		}
	}

	//OnAppearing
	//===========
	protected override async void OnAppearing()
	{
		try
		{
			base.OnAppearing();
			if (_mainPage is not null)
				_mainPage.IsPresentedChanged	+= OnMainPageIsPresentedChanged;

			//add gesture event handler for tap in background
			//-----------------------------------------------
			if (_tapgesture is null)
			{
				_tapgesture = new TapGestureRecognizer() { NumberOfTapsRequired = 1 };
				_tapgesture.Tapped += OnBackgroundTapped;
				Content.GestureRecognizers.Add(_tapgesture);
			}	
		}
		catch (Exception ex)
		{
			await App.DisplayAlert("OnAppearing Error", ex.Message, "OK");
		}
	}

	protected override void OnDisappearing()
	{
		try
		{
			if (_mainPage is not null)
				_mainPage.IsPresentedChanged -= OnMainPageIsPresentedChanged;
		}
		catch (Exception ex)
		{
			ErrLog.Log(ex);
		}
		base.OnDisappearing();
	}

	//Event Handlers
	//==============
	protected virtual void OnMainPageIsPresentedChanged(object sender, EventArgs e)
	{
	}

	protected virtual void OnBackgroundTapped(object sender, TappedEventArgs e)
	{
		try
		{
#if ANDROID
            if (Platform.CurrentActivity.CurrentFocus is not null)
            {
                Platform.CurrentActivity.HideKeyboard(Platform.CurrentActivity.CurrentFocus);
            }
#endif
        }
		catch (Exception ex)
		{
			ErrLog.Log(ex);
		}
	}

	protected override bool OnBackButtonPressed()
	{
		HandleBackButtonPress();

		//In the base class, OnBackButtonPressed should be disabled so that
		//the Android back arrow doesn't take you to the previous page.
		//--------------------------------------------------------------------
		return AppConstants.DisableAndroidBackButton;
	}

	//SideMenu Methods
	//================
	protected virtual void OpenSideMenu()
	{
		if (_mainPage is not null)
			_mainPage.IsPresented = true;
	}

	protected virtual void CloseSideMenu()
	{
		if (_mainPage is not null)
			_mainPage.IsPresented = false;
	}

	//Back button methods
	//===================
	public virtual async void HandleBackButtonPress()
	{
		try
		{
			//Ask to logout if on the main menu
			//---------------------------------
			if (this is MauiMainMenu)
				ShowConfirmLogoutDialogAsync();

			//Confirm to exit if back button pressed on the LoginPage
			//-------------------------------------------------------
			else if (this is LoginPage)
				ShowConfirmExitDialogAsync();

			//Always just close the page if you can
			//-------------------------------------
			else if (Navigation.NavigationStack.Count == 1)
			{
                App.DisplayMainMenu();
            }
			else
			{
				CloseMe();
			}
		}
		catch (Exception ex)
		{
			await App.DisplayAlert("HandleBackButtonPress Error", ex.Message, "OK");
		}
	}

	//Mopups
	//======
	protected async virtual Task ShowPopup(PopupPage page, bool animate = true)
	{
		try
		{
			await MopupService.Instance.PushAsync(page, animate);
		}
		catch (Exception ex)
		{
			await App.DisplayAlert("ShowPopup Error", ex.Message, "OK");
		}
	}

	public Task<SaveDataResponse> ShowSaveChangesPopup()
	{
		var tcs = new TaskCompletionSource<SaveDataResponse>();
		MainThread.BeginInvokeOnMainThread(async () =>
		{
			var popup = new SaveChangesPopup();
			await MopupService.Instance.PushAsync(popup);
			var response = await popup.GetResponse();
			tcs.SetResult(response);
		});
		return tcs.Task;
	}

	protected virtual View CreateTitleView()
	{
		JettyLabel titleLabel;
		if (App.IsAndroidDevice)
		{
			titleLabel = new JettyLabel()
			{
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(0, 0, 0, 0),
				TextColor = AppColors.NavBarText,
				FontSize = 16,
				BindingContext = this,
			};
		}
		else
		{
            titleLabel = new JettyLabel()
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 0),
                TextColor = AppColors.NavBarText,
                FontSize = 16,
				WidthRequest = App.IsTabletDevice ? 800 : 300,
                BindingContext = this,
            }; 
        }
		titleLabel.SetBinding(Label.TextProperty, "Title");
		return titleLabel;
	}

	protected virtual async void ShowConfirmLogoutDialogAsync()
	{
		bool okToLogout = await DisplayMessagePopup(AppStrings.AppName, AppStrings.ConfirmLogout, AppStrings.Button_Yes, AppStrings.Button_No);
		if (okToLogout)
		{
			App.AppMainPage = new LoginPage();
		}
	}

	protected virtual async void ShowConfirmExitDialogAsync()
	{
		bool answer = await DisplayMessagePopup(AppStrings.AppName, AppStrings.ConfirmExit, AppStrings.Button_Yes, AppStrings.Button_No);
		if (answer)
		{
			CloseMe();
		}
	}

	protected void DisableSideMenu()
	{
		if (_mainPage is not null)
			_mainPage.IsGestureEnabled = false;
	}

	protected void EnableSideMenu()
	{
		if (_mainPage is not null)
			_mainPage.IsGestureEnabled = true;
	}

	protected void ToggleSideMenu()
	{
		if (_mainPage is not null)
			_mainPage.IsPresented = !_mainPage.IsPresented;
	}

	protected void ShowSideMenu()
	{
		if (_mainPage is not null)
			_mainPage.IsPresented = true;
	}

	protected void HideSideMenu()
	{
		if (_mainPage is not null)
			_mainPage.IsPresented = false;
	}


	protected async Task ShowPleaseWait(string task, string message=null)
	{
		await WaitNotificationManager.ShowPleaseWait(task, message);
	}

	protected async Task HidePleaseWait(string task)
	{
		await WaitNotificationManager.HidePleaseWait(task);
	}

	protected virtual async void CloseMe()
	{
		try
		{
			if (	Navigation.NavigationStack.Count == 1 
				&& 	Navigation.NavigationStack[0] == this)
			{
				ShowSideMenu();
				return;
			}
			
			if (Navigation.NavigationStack.Count > 0)
				Navigation.RemovePage(this);
		}
		catch (Exception ex)
		{
			await App.DisplayAlert("CloseMe Error", ex.Message, "OK");
		}
	}


	public Task<bool> DisplayMessagePopup(string title, string message, string okCaption, string cancelCaption)
	{
		var tcs = new TaskCompletionSource<bool>();
		MainThread.BeginInvokeOnMainThread(async () =>
		{
			var page = new MessagePopup(title, message, okCaption, cancelCaption, MessagePopupType.Information);
			await MopupService.Instance.PushAsync(page);
			bool response = await page.GetResponse();
			tcs.SetResult(response);
		});
		return tcs.Task;
	}

	public Task<bool> DisplayMessagePopup(string title, string message, string okCaption)
	{
		var tcs = new TaskCompletionSource<bool>();
		MainThread.BeginInvokeOnMainThread(async () =>
		{
			var page = new MessagePopup(title, message, okCaption, MessagePopupType.Information);
			await MopupService.Instance.PushAsync(page);
			bool response = await page.GetResponse();
			tcs.SetResult(response);
		});
		return tcs.Task;
	}

	public async void ShowToast(string message, ToastStyle toastType = ToastStyle.Information, int displayMillis = 3000)
	{
		 await MopupService.Instance.PushAsync(new ToastPopup(message, toastType, displayMillis));
	}

	//INotifyPropertyChange interface
	//===============================
	protected void SetValue<T>(ref T backingField, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
	{
		backingField = value;
		OnPropertyChanged(propertyName);
	}

}
