/*
 * Drives the login screen: it picks and checks a login domain, then signs in with the username and
 * password. Domain names come from a local table into LoginDomains. The last domain used is stored
 * in AppSettings and reselected and revalidated by GetLoginDomains. DomainStatus gates the rest of
 * the screen: CanLogin, DomainIsValid, LoginInfoIsVisible and LoginInfoTranslationY all derive
 * from it. That is why its setter raises change notices for each of them. Login sends the selected
 * domain's name with the credentials and refreshes the local cache only after a successful
 * sign-in.
 */
using Autofac;
using CommunityToolkit.Maui.Markup;
using Jetty_Mobile.DeviceDB;
using Jetty_Mobile.DeviceDB.DBAdmin.Entities;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Models.Login;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services.Inquiry;
using Jetty_Mobile.Services.Login;
using Jetty_Mobile.Services.TalkingPoints;
using Jetty_Mobile.Services.Templates;
using Jetty_Mobile.Views.Login;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using SQLite;
using System;
using Jetty_Mobile.Models.Templates;

namespace Jetty_Mobile.ViewModels.Login
{
    public class LoginPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Services come from the app-wide Autofac container as each instance is built, so the
        /// container must be set up before this view model is created.
        /// </summary>
        ILoginService _loginService = App.Container.Resolve<ILoginService>();
        IInquiryService _inquiryService = App.Container.Resolve<IInquiryService>();
        ITalkingPointService _talkingPointService = App.Container.Resolve<ITalkingPointService>();
        ITemplateService _templateService = App.Container.Resolve<ITemplateService>();
        /// <summary>
        /// Prefills the username from the last stored value, while the password always starts
        /// empty.
        /// </summary>
        private string _username = AppSettings.Username;
        private string _password = string.Empty;
        private bool _hidePassword = true;
        private LoginStatusModel _loginStatus = new LoginStatusModel{Status = AuthStatus.NothingDone};
        private DomainValidationStatus _domainStatus = DomainValidationStatus.Undefined;
        private int _selectedDomainIndex = -1;
        private LoginDomain _selectedDomain = null;
        private ObservableCollection<LoginDomain> _loginDomains = new ObservableCollection<LoginDomain>();
        private bool _domainListIsVisible = false;
        public string AppVersionString
        {
            get { return $"Version: {Microsoft.Maui.ApplicationModel.AppInfo.Current.VersionString}"; }
        }

        /// <summary>
        /// True only when the domain has been validated and both fields are non-empty. The
        /// Username, Password and DomainStatus setters raise this name so the login button state
        /// follows each change.
        /// </summary>
        public bool CanLogin { get => DomainStatus == DomainValidationStatus.Valid && !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password); }
        public string Username
        {
            get => _username;
            set
            {
                SetValue(ref _username, value);
                OnPropertyChanged(nameof(CanLogin));
            }
        }
        public string Password
        {
            get => _password;
            set //when text changes in the field
            {
                SetValue(ref _password, value);
                OnPropertyChanged(nameof(CanLogin));
            }
        }
        /// <summary>
        /// Shows the eyeball image while the password is hidden and the eye-slash image once it is
        /// revealed.
        /// </summary>
        public ImageSource EyeballImageSource { get => HidePassword ? AppImages.Eyeball : AppImages.Eyeslash; }
        public bool HidePassword
        {
            get => _hidePassword;
            set
            {
                SetValue(ref _hidePassword, value);
                OnPropertyChanged(nameof(EyeballImageSource));
            }
        }

        public LoginStatusModel LoginStatus
        {
            get => _loginStatus;
            set => SetValue(ref _loginStatus, value);
        }

        public bool DomainIsValid { get => DomainStatus == DomainValidationStatus.Valid; }
        public DomainValidationStatus DomainStatus
        {
            get => _domainStatus;
            set
            {
                SetValue(ref _domainStatus, value);
                OnPropertyChanged(nameof(DomainIsValid));
                OnPropertyChanged(nameof(CanLogin));
                OnPropertyChanged(nameof(LoginInfoIsVisible));
                OnPropertyChanged(nameof(LoginInfoTranslationY));
            }
        }
        public int SelectedDomainIndex
        {
            get => _selectedDomainIndex;
            set => SetValue(ref _selectedDomainIndex, value);
        }
        public string SelectedDomainName { get => SelectedDomain == null ? string.Empty : SelectedDomain.DomainName; }
        public LoginDomain SelectedDomain
        {
            get => _selectedDomain;
            set
            {
                SetValue(ref _selectedDomain, value);
                OnPropertyChanged(nameof(SelectedDomainName));
            }
        }
        public ObservableCollection<LoginDomain> LoginDomains
        {
            get => _loginDomains;
            set => SetValue(ref _loginDomains, value);
        }
        /// <summary>
        /// Slides the login fields down by a full screen height while they are hidden, and back to
        /// 0 once a valid domain is set and the domain list is closed.
        /// </summary>
        public double LoginInfoTranslationY { get => LoginInfoIsVisible ? 0 : AppDimensions.ScreenHeight; }
        public bool LoginInfoIsVisible { get => DomainIsValid && !DomainListIsVisible;  }
        public bool DomainListIsVisible
        {
            get => _domainListIsVisible;
            set
            {
                SetValue(ref _domainListIsVisible, value);
                OnPropertyChanged(nameof(LoginInfoIsVisible));
                OnPropertyChanged(nameof(LoginInfoTranslationY));
            }
        }
        public LoginPageViewModel()
        {
            // Every new login page marks the user as logged out.
            AppSettings.IsLoggedIn = false;
        }

        public async Task GetLoginDomains()
        {
            try
            {
                // Copies the stored domains into a fresh collection so the LoginDomains setter
                // raises a change notice.
                List<LoginDomain> domains = LocalTables.LoginDomains.GetItemList().ToList();
                LoginDomains = [.. domains];
                if (!string.IsNullOrEmpty(AppSettings.LastLoginDomain))
                {
                    // Reselects the last-used domain and revalidates it, so the login fields
                    // appear without user action when that domain still passes the check. Errors
                    // are logged and not rethrown.
                    SetSelectedDomain(AppSettings.LastLoginDomain);
                    await ValidateLoginDomain();
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
        }

        public void SetSelectedDomain(string domainName)
        {
            try
            {
                if (string.IsNullOrEmpty(domainName))
                {
                    SelectedDomain = null;
                }
                else
                {
                    // If no stored domain has this name, SelectedDomain becomes null but the name
                    // is still saved as the last login domain.
                    SelectedDomain = LoginDomains.Where(x => x.DomainName == domainName).FirstOrDefault();
                    AppSettings.LastLoginDomain = domainName;
                }
            }
            catch (Exception ex) 
            {
                ErrLog.Log(ex);
            }
        }
        public bool SaveNewDomain(string domainName)
        {
            bool success = false;
            try
            {
                //save
                LoginDomain savedDomain = new LoginDomain(domainName);

                // A result of -1 counts as a failed save. Any other value becomes the new row's
                // ID.
                int id = LocalTables.LoginDomains.Save(savedDomain);
                if (id != -1)
                {
                    savedDomain.ID = id;

                    //update LoginDomains
                    List<LoginDomain> domains = [.. LoginDomains];
                    domains.Add(savedDomain);
                    // Rebuilds the list sorted by name, so adding "c" to [b, d] gives [b, c, d].
                    // It then selects the new domain, which also stores it as the last login
                    // domain.
                    LoginDomains = [.. domains.OrderBy(x => x.DomainName)];
                    SetSelectedDomain(savedDomain.DomainName);
                    success = true;
                }
            }
            catch (Exception ex) 
            { 
                success = false;
                ErrLog.Log(ex);
            }
            return success;
        }
        public bool DeleteDomain(LoginDomain domain)
        {
            bool success = false;

            try
            {
                // The returned row count is not checked. The method reports success whenever no
                // exception is thrown.
                int rows = LocalTables.LoginDomains.Delete(domain);
                LoginDomains.Remove(domain);

                OnPropertyChanged(nameof(LoginDomains));

                // Clears the remembered and selected domain when they match the deleted name, so
                // the deleted domain is not reselected later.
                if (AppSettings.LastLoginDomain == domain.DomainName)
                {
                    AppSettings.LastLoginDomain = string.Empty;
                }
                if (SelectedDomain != null && SelectedDomain.DomainName == domain.DomainName)
                {
                    SelectedDomain = null;
                }
                success = true;
            }
            catch (Exception ex)
            {
                success = false;
                ErrLog.Log(ex);
            }
            return success;
        }
        public async Task<DomainValidationStatus> ValidateLoginDomain(string domainName=null)
        {
            // Sets Invalid before any check, which hides the login fields while validation is in
            // progress.
            DomainStatus = DomainValidationStatus.Invalid;
            string domainToCheck = "";
            try
            {
                // Passing a name checks a new domain. A name already in the list returns Duplicate
                // without calling the service, because domainToCheck stays empty.
                if (!string.IsNullOrEmpty(domainName))
                {
                    //Validating a new domain name, see if it is a Dupliate existing domain
                    LoginDomain dupDomain = LoginDomains.Where(x=>x.DomainName == domainName).FirstOrDefault();
                    if (dupDomain != null)
                    {
                        DomainStatus = DomainValidationStatus.Duplicate;
                    }
                    else
                    {
                        domainToCheck = domainName;
                    }
                }
                else if (SelectedDomain != null)
                {
                    // With no name passed, the selected domain is checked instead. With no
                    // selection either, the result stays Invalid.
                    domainToCheck = SelectedDomain.DomainName;
                }
                else
                {
                    DomainStatus = DomainValidationStatus.Invalid;
                }

                if (!string.IsNullOrEmpty(domainToCheck))
                {
                    DomainStatus = await _loginService.ValidateLoginDomain(domainToCheck);
                }
            }
            catch (Exception ex) 
            { 
                // Any thrown error reports SystemError rather than Invalid.
                DomainStatus = DomainValidationStatus.SystemError;
                ErrLog.Log(ex);
            }
            return DomainStatus;
        }

        public void ToggleDomainListVisibility()
        {
            DomainListIsVisible = !DomainListIsVisible;
        }
        public void ToggleHidePassword()
        {
            HidePassword = !HidePassword;
        }

        public async Task<LoginStatusModel> Login()
        {
            // Resets the status on the current model object. The setter is not used here, so no
            // change notice is raised for this step.
            LoginStatus.Status = AuthStatus.NothingDone;

            try
            {
                var loginRequest = new LoginRequestModel(Username, Password, SelectedDomainName);
                LoginStatus = await _loginService.LoginQueryString(loginRequest);
                if (LoginStatus.IsUserLoggedIn == true)
                {
                    // The local cache is refreshed only after a successful sign-in. A failed login
                    // returns the service's status unchanged.
                    await LocalTables.RefreshCache();
                }
            }
            catch (Exception ex)
            {
                // An exception keeps the previous LoginStatus object and marks it SystemError.
                LoginStatus.Status = AuthStatus.SystemError;

                ErrLog.Log(ex);
            }
            return LoginStatus;
        }
    }
}
