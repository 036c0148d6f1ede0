/*
 * Shared base for the app's view models. It exposes the app-wide messenger, the local database and
 * platform checks, plus a forced logout that clears the stored domain, token and user id and
 * returns to the login page.
 */
using Jetty_Mobile.DeviceDB.DBServices;
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Views.Login;
using Microsoft.Maui.Devices;
using System;

namespace Jetty_Mobile.ViewModels;

public class BaseViewModel : PropertyChangedViewModel
{

	protected IAppMessenger _messenger => App.Messenger;
	protected LocalDB _db => App.DB;

	protected bool _isIOS => DeviceInfo.Platform == DevicePlatform.iOS;
	protected bool _isAndroid => DeviceInfo.Platform == DevicePlatform.Android;

	public virtual void ForceLogout()
	{
		AppSettings.CurrentDomain = string.Empty;
		AppSettings.AccessToken = string.Empty;
		AppSettings.UserID = 0;

		App.AppMainPage = new LoginPage();
	}

	protected void Service_LoginTokenExpired(object sender, EventArgs e)
	{
		ForceLogout();
	}
}
