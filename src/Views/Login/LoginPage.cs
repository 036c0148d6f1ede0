/*
 * Drives the login screen: it creates its view model, binds to it, reloads the login domains each
 * time the page appears, and handles picking, adding, deleting and validating domains before
 * login. Most handlers are async void and wrap view-model calls in ShowPleaseWait and
 * HidePleaseWait, each tagged with a caller label, so a path that shows the wait indicator needs
 * to reach a hide call. Adding a domain takes two steps: the page registers for a
 * TextEnteredNotification, opens a text-entry popup, and unregisters when the reply arrives. A
 * successful login hands control to the main menu, and any other result shows the status message
 * in an alert.
 */
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.DeviceDB.DBAdmin.Entities;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.Views;
using Jetty_Mobile.Models.Login;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.ViewModels.Login;
using Mopups.Services;
using Jetty_Mobile.Views.Common;
using Microsoft.Maui.ApplicationModel;
using Jetty_Mobile.Resources.Localization;

namespace Jetty_Mobile.Views.Login;

public partial class LoginPage : JettyContentPage
{
    /// <summary>
    /// The one view model instance, created in the constructor and used as the BindingContext;
    /// every handler reads and changes login state through it.
    /// </summary>
    LoginPageViewModel _viewModel;
    // ==============================================================================
    public LoginPage()
    {
        _viewModel = new LoginPageViewModel();

        InitializeComponent();

        BindingContext = _viewModel;
    }

    // ==============================================================================
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Runs on every appearance, not just the first, and is not awaited, so OnAppearing returns
        // before the domains finish loading.
        GetLoginDomains();
    }

    // ==============================================================================
    // Populate the DomainList with the user's login domains.
    async void GetLoginDomains()
    {
        await _viewModel.GetLoginDomains();
        await HidePleaseWait("LoginPage GetLoginDomains");
    }

    // ==============================================================================
    // Handle click on the Continue button.
    async void OnContinueClicked(object sender, EventArgs e)
    {
        // When CanLogin is false the click does nothing and no wait indicator is shown.
        if (_viewModel.CanLogin)
        {
            await ShowPleaseWait("LoginPage OnContinueClicked");
            // Not awaited; Login hides the indicator itself once the view model returns a status.
            Login();
        }
    }

    // ==============================================================================
    // Perform login.
    async void Login()
    {
        LoginStatusModel loginStatus = await _viewModel.Login();
        await HidePleaseWait("LoginPage Login");
        // Only AuthStatus.Ok returns early; every other status falls through to the alert showing
        // the view model's message.
        switch (loginStatus.Status)
        {
            case AuthStatus.Ok:
                App.DisplayMainMenu();
                return;
        }
        await App.DisplayAlert(AppStrings.Login_LoginFailed, loginStatus.Message, AppStrings.Button_OK);
    }

    // ==============================================================================
    // Handle a tap on the Domain Name in the Domain Picker.
    void OnDomainNameTapped(object sender, EventArgs e)
    {
        _viewModel.ToggleDomainListVisibility();
    }

    // ==============================================================================
    // Handle domain selection in the Domain List.
    async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // The list is closed before validation starts, so it disappears as soon as a domain is
        // chosen.
        _viewModel.DomainListIsVisible = false;

        LoginDomain domain = e.SelectedItem as LoginDomain;
        // Only the name is passed; ValidateSelectedDomain later reads the selection back from the
        // view model.
        _viewModel.SetSelectedDomain(domain.DomainName);
        await ShowPleaseWait("LoginPage OnItemSelected");
        ValidateSelectedDomain();
    }

    // ==============================================================================
    // Handle click on the AddDomain grid line.
    async void OnAddDomainTapped(object sender, TappedEventArgs e)
    {
        _viewModel.DomainListIsVisible = false;
        // The registration stays in place until a reply arrives, and OnTextEnteredNotification
        // removes it on its first call, so each Add tap handles exactly one entry.
        _messenger.Register<TextEnteredNotification>(this, OnTextEnteredNotification);
        await MopupService.Instance.PushAsync(new TextEntryPopup(AppStrings.Login_EnterDomainName));
    }

    // ==============================================================================
    // Handle click on a domain delete button.
    async void OnDeleteDomainTapped(object sender, TappedEventArgs e)
    {
        View v = sender as View;
        // The delete button's binding context is the LoginDomain row it sits in.
        LoginDomain domain = v.BindingContext as LoginDomain;

        bool okToDelete = await DisplayMessagePopup(
            AppStrings.PleaseConfirm, string.Format(AppStrings.ConfirmDelete, domain.DomainName),
            AppStrings.Button_Yes, AppStrings.Button_No);

        if (okToDelete)
        {
            _viewModel.DeleteDomain(domain);
        }
    }

    // ==============================================================================
    // Handle the result of entering a domain name to add.
    async void OnTextEnteredNotification(object s, TextEnteredNotification n)
    {
        // Unregistering comes before the cancel check, so a cancelled entry still frees the next
        // Add tap to register again.
        _messenger.Unregister<TextEnteredNotification>(this);
        if (n.WasEntered == false) { return; }

        await ShowPleaseWait("LoginPage OnTextEnteredNotification");

        string domain = n.TextValue.ToLower();
        domain = domain?.Replace("http://","");
        domain = domain?.Replace("https://", "");
        ValidateEnteredDomain(domain);
    }

    // ==============================================================================
    // Validate the domain name we just entered.
    async void ValidateEnteredDomain(string domainName)
    {
        // On null it only hides the indicator the caller showed.
        if (domainName == null) 
        {
            await HidePleaseWait("LoginPage ValidateEnteredDomain Null");
            return;
        }
        var status = await _viewModel.ValidateLoginDomain(domainName);
        await HidePleaseWait("LoginPage ValidateEnteredDomain");
        // Invalid and NotJetty toasts ask for another domain, Duplicate only names the domain,
        // SystemError shows an alert, and only Valid saves it; any other status does nothing.
        switch (status)
        {
            case DomainValidationStatus.Invalid:
                ShowToast(string.Format(AppStrings.Login_InvalidDomain, domainName) + "\n" + AppStrings.Login_EnterAnotherDomain, ToastStyle.Error, 3000);
                break;
            case DomainValidationStatus.NotJetty:
                ShowToast(string.Format(AppStrings.Login_NotJettyDomain, domainName) + "\n" + AppStrings.Login_EnterAnotherDomain, ToastStyle.Error, 3000);
                break;
            case DomainValidationStatus.Duplicate:
                ShowToast(string.Format(AppStrings.Login_DuplicateDomain, domainName), ToastStyle.Error, 3000);
                break;
            case DomainValidationStatus.SystemError:
                await App.DisplayAlert(AppStrings.AppName, AppStrings.Login_DomainValidationError, AppStrings.Button_OK);
                break;
            case DomainValidationStatus.Valid:
                _viewModel.SaveNewDomain(domainName);
                break;
        }
    }

    // ==============================================================================
    // Validate the domain name we just selected.
    async void ValidateSelectedDomain()
    {
        // Called with null rather than a name; the toast below reads the name from SelectedDomain.
        DomainValidationStatus status = await _viewModel.ValidateLoginDomain(null);
        await HidePleaseWait("LoginPage ValidateSelectedDomain");

        // Unlike an entered domain, a selected one has no NotJetty or Duplicate case, so those
        // statuses end with no message.
        switch (status)
        {
            case DomainValidationStatus.Invalid:
                ShowToast(string.Format(AppStrings.Login_InvalidDomain, _viewModel.SelectedDomain.DomainName), ToastStyle.Error, 3000);
                break;
            case DomainValidationStatus.SystemError:
                await App.DisplayAlert(AppStrings.AppName, AppStrings.Login_DomainValidationError, AppStrings.Button_OK);
                break;
            case DomainValidationStatus.Valid:
                break;
        }
    }

    // ==============================================================================
    void OnUsernameCompleted(object sender, EventArgs e)
    {
    }

    // ==============================================================================
    void OnPasswordFocused(object sender, FocusEventArgs e)
    {
    }

    // ==============================================================================
    async void OnPasswordCompleted(object sender, EventArgs e)
    {
        // Same path as the Continue button, so the keyboard's completion key can also start login.
        if (_viewModel.CanLogin)
        {
            await ShowPleaseWait("LoginPage OnPasswordCompleted");
            Login();
        }
    }

    // =============================================================================
    void OnEyeballTapped(object sender, TappedEventArgs e)
    {
        _viewModel.ToggleHidePassword();
    }

    // =============================================================================
    async void OnRequestResetPassword(object sender, TappedEventArgs e)
    {
        // With no selected domain there is no host for the reset page, so the user is told to
        // choose one first.
        if (string.IsNullOrEmpty(_viewModel.SelectedDomainName))
        {
            await App.AppMainPage.DisplayAlert(AppStrings.AppName, AppStrings.Reset_Password_Domain, AppStrings.Button_OK);
            return;
        }
        DisplayURL("https://" + _viewModel.SelectedDomainName + "/login?action=lostpassword");
    }
    // =============================================================================
    async void DisplayURL(string url)
    {
        // Failures from building the Uri or launching the browser are logged and not rethrown, so
        // a malformed domain does not escape this async void method.
        try
        {
            Uri uri = new Uri(url);
            await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }
    }
}
