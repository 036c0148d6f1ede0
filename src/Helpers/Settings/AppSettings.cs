/*
 * Keeps app settings and the logged-in user's profile in the device preference store, one entry
 * per property keyed by the property's own name, with the access token held in secure storage
 * instead. A login first runs StartLoginAttempt to record the domain and JWT flag. It then runs
 * either LoginFailed, which resets the session and user fields, or LoginSuccessful, which stores
 * the token, hands it to the resolved IHttpRequester, marks the session logged in and fills the
 * user fields from IUserService. GetUserRole turns the capability map into one role string, and
 * that role decides whether templates are available.
 */
using Autofac;
using static Jetty_Mobile.DeviceDB.LocalTables;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Login;
using Jetty_Mobile.Services.HttpRequestor;
using Jetty_Mobile.Services.Users;

namespace Jetty_Mobile.Helpers.Settings
{
    public static class AppSettings
    {

        /// <summary>
        /// Wrapper for Preferences
        /// Refer to Preferences.shared.XXX in the Jetty Mobile.IOS and Jetty Mobile.Android project's Main App to directly see the UserDefault values.
        /// </summary>
        static IPreferences _settings => Preferences.Default;

        public static bool AreTalkingPointsAvailable
        {
            // Defaults to false, and nothing in this class ever writes it, so it changes only if
            // other code sets it.
            get { return _settings.Get(nameof(AreTalkingPointsAvailable), false); }
            set { _settings.Set(nameof(AreTalkingPointsAvailable), value); }
        }
        public static bool AreTemplatesAvailable
        {
            // Defaults to true before any login. LoginSuccessful and RefreshUserDetails then set
            // it from the user's role.
            get { return _settings.Get(nameof(AreTemplatesAvailable), true); }
            set { _settings.Set(nameof(AreTemplatesAvailable), value); }
        }

        public static bool AutoSaveChanges
        {
            // The default when unset is false, but LoginFailed stores true. After a failed login
            // this therefore reads true.
            get { return _settings.Get(nameof(AutoSaveChanges), false); }
            set { _settings.Set(nameof(AutoSaveChanges), value); }
        }

        public static string DateFormatShort
        {
            // These are .NET custom date formats. For example, "MM/dd" renders the seventh of
            // March as "03/07" and "MMM dd" as "Mar 07", with month names taken from the current
            // culture.
            get { return _settings.Get(nameof(DateFormatShort), "MM/dd"); }
            set { _settings.Set(nameof(DateFormatShort), value); }
        }

        public static string DateFormatWord
        {
            get { return _settings.Get(nameof(DateFormatWord), "MMM dd"); }
            set { _settings.Set(nameof(DateFormatWord), value); }
        }

        public static string LongDateFormat
        {
            get { return _settings.Get(nameof(LongDateFormat), "MMMM dd yyyy"); }
            set { _settings.Set(nameof(LongDateFormat), value); }
        }

        #region User Login

        #region Session Specific
        public static bool IsLoggedIn
        {
            get { return _settings.Get(nameof(IsLoggedIn), false); }
            set { _settings.Set(nameof(IsLoggedIn), value); }
        }

        public static bool IsSSO
        {
            get { return _settings.Get(nameof(IsSSO), false); }
            set { _settings.Set(nameof(IsSSO), value); }
        }

        public static bool IsJWT
        {
            get { return _settings.Get(nameof(IsJWT), false); }
            set { _settings.Set(nameof(IsJWT), value); }
        }

        public static string AccessToken
        {
            // Waits synchronously on the async secure-storage read so callers get a plain string.
            // A missing entry comes back as null and is turned into an empty string.
            get { return SecureStorage.Default.GetAsync(nameof(AccessToken)).GetAwaiter().GetResult() ?? string.Empty; }
            // The setter blocks until the write finishes. LoginFailed clears the token by storing
            // an empty string, which the getter returns unchanged.
            set { SecureStorage.Default.SetAsync(nameof(AccessToken), value).GetAwaiter().GetResult(); }
        }

        public static string Biometrics1
        {
            get { return _settings.Get(nameof(Biometrics1), string.Empty); }
            set { _settings.Set(nameof(Biometrics1), value); }
        }

        public static string Biometrics2
        {
            get { return _settings.Get(nameof(Biometrics2), string.Empty); }
            set { _settings.Set(nameof(Biometrics2), value); }
        }

        /// <summary>
        /// Wordpress site Info. Set on Login Page.
        /// </summary>
        public static string CurrentDomain
        {
            // Stays empty until StartLoginAttempt copies in the login request's domain.
            // LoginFailed clears it again.
            get { return _settings.Get(nameof(CurrentDomain), string.Empty); }
            set { _settings.Set(nameof(CurrentDomain), value); }
        }
        #endregion

        #region User Specific

        /// <summary>
        /// Wordpress site Info. Saved for next login.
        /// </summary>
        public static string LastLoginDomain
        {
            get { return _settings.Get(nameof(LastLoginDomain), string.Empty); }
            set { _settings.Set(nameof(LastLoginDomain), value); }
        }
        public static DateTime LoginExpireDate
        {
            // The default is computed at each read as one hour before now. With nothing stored,
            // any comparison against the current time sees the login as already expired.
            get { return _settings.Get(nameof(LoginExpireDate), DateTime.Now.AddHours(-1)); }
            set { _settings.Set(nameof(LoginExpireDate), value); }
        }
        /// <summary>
        /// HTML escaped display name. This is equal to the first and last name if the user has supplied them. Otherwise it is the nickname.
        /// </summary>
        public static string UserFullName
        {
            // If no full name is stored, this falls back to the stored Username. LoginFailed
            // stores an empty string, though, and a stored empty value is returned as is rather
            // than falling back.
            get { return _settings.Get(nameof(UserFullName), Username); }
            set { _settings.Set(nameof(UserFullName), value); }
        }
        /// <summary>
        /// User ID 
        /// </summary>
        public static int UserID
        {
            // A value of 0 means no user; LoginFailed resets it to that.
            get { return _settings.Get(nameof(UserID), 0); }
            set { _settings.Set(nameof(UserID), value); }
        }
        /// <summary>
        /// Username. The login name used on the site. In multisite, this is the network username.
        /// </summary>
        public static string Username
        {
            get { return _settings.Get(nameof(Username), string.Empty); }
            set { _settings.Set(nameof(Username), value); }
        }

        [Newtonsoft.Json.JsonIgnore]
        public static string UserNotesTitle
        {
            // Computed from Username and never stored; a username of "editor" gives "editor:
            // Notes".
            get { return $"{Username}: Notes"; }
        }

        /// <summary>
        /// Email
        /// </summary>
        public static string UserEmail
        {
            get { return _settings.Get(nameof(UserEmail), string.Empty); }
            set { _settings.Set(nameof(UserEmail), value); }
        }
        /// <summary>
        /// Post Role / Type Flag
        /// </summary>
        public static string UserRole
        {
            get { return _settings.Get(nameof(UserRole), string.Empty); }
            set { _settings.Set(nameof(UserRole), value); }
        }

        /// <summary>
        /// Called at the beginning of the login process to assign needed values.
        /// </summary>
        /// <param name="loginRequest"></param>
        /// <param name="isJWT"></param>
        public static void StartLoginAttempt(LoginRequestModel loginRequest, bool isJWT = false)
        {
            // Only the domain and the JWT flag are recorded here. The token and the user fields
            // wait for LoginSuccessful or LoginFailed.
            CurrentDomain = loginRequest.DomainName;
            IsJWT = isJWT;
        }

        public static void LoginFailed()
        {
            CurrentDomain = string.Empty;
            AccessToken = string.Empty;
            IsJWT = false;

            UserID = 0;
            UserFullName = string.Empty;
            Username = string.Empty;
            UserEmail = string.Empty;
            UserRole = string.Empty;

            IsLoggedIn = false;

            // This sets auto-save to true, even though the property's unset default is false.
            AutoSaveChanges = true;
        }

        public async static Task LoginSuccessful(LoginStatusModel loginStatus)
        {
            // Copies the domain back into the status model, so StartLoginAttempt must have run
            // first or this copies an empty string.
            loginStatus.DomainName = CurrentDomain;

            AccessToken = loginStatus.LoginResult.token;
            // The requester receives the token before GetCurrentUserDetail is called below. IsJWT
            // is then set to true whatever StartLoginAttempt recorded.
            App.Container.Resolve<IHttpRequester>().SetToken(AccessToken);
            IsJWT = true;

            IsLoggedIn = true;//The order matters here.  CurrentDomain needs to be assigned before this else the _settings object will break during initial startup!

            try
            {
                IUserService userService = App.Container.Resolve<IUserService>();
                var myUserData = await userService.GetCurrentUserDetail();

                UserFullName = myUserData.name;
                Username = myUserData.username;
                UserID = myUserData.id;
                UserEmail = myUserData.email;
                UserRole = GetUserRole(myUserData);//Must have at least one of the roles listed within the getUserRole method else the user will not have an option to use the jetty system.
                // Only standard_user turns templates off; every other role string, including
                // guest, turns them on.
                AreTemplatesAvailable = (UserRole != "standard_user");

            }
            catch (Exception ex)
            {
                //Set default values then log
                UserFullName = loginStatus.LoginResult.user_display_name;
                // The fallback takes the profile fields from the token response, forces the
                // standard_user role and turns templates off. The exception is logged but not
                // rethrown, so the login still finishes with IsLoggedIn true.
                Username = loginStatus.LoginResult.user_nicename;
                UserID = loginStatus.LoginResult.id;
                UserEmail = loginStatus.LoginResult.user_email;
                UserRole = "standard_user";
                AreTemplatesAvailable = false;
                ErrLog.Log(ex);
            }

            // Runs after either branch has settled UserID, so the auto-save setting is looked up
            // for the fetched or fallback id.
            AutoSaveChanges = UserSettings.GetAutoSave(UserID);

        }

        public async static Task RefreshUserDetails()
        {
            try
            {

                // Uses the same mapping as LoginSuccessful, but with no fallback: on failure the
                // stored profile values stay as they were and the error is only logged.
                IUserService userService = App.Container.Resolve<IUserService>();
                var myUserData = await userService.GetCurrentUserDetail();

                UserFullName = myUserData.name;
                Username = myUserData.username;
                UserID = myUserData.id;
                UserEmail = myUserData.email;
                UserRole = GetUserRole(myUserData);//Must have at least one of the roles listed within the getUserRole method else the user will not have an option to use the jetty system.
                AreTemplatesAvailable = (UserRole != "standard_user");

            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
        }

        public static string GetUserRole(Models.Users.UserModel user)
        {
            // This default is returned when no listed capability is true. It is also returned when
            // user or its capability map is null, since that throws inside the try and the
            // exception is swallowed.
            string userRole = "standard_user";
            try
            {
                // The branch order sets the priority, and the first true capability wins. A user
                // whose map has both standard_user and network_admin set to true gets
                // standard_user.
                if (HasRole(user.extra_capabilities/*Non-JSON field*/, "standard_user"))
                {
                    userRole = "standard_user";
                }
                else if (HasRole(user.extra_capabilities, "network_admin"))
                {
                    userRole = "network_admin";
                }
                else if (HasRole(user.extra_capabilities, "site_admin"))
                {
                    userRole = "site_admin";
                }
                else if (HasRole(user.extra_capabilities, "guest"))
                {
                    userRole = "guest";
                }
                else if (HasRole(user.extra_capabilities, "bulk-email-manager"))
                {
                    // Several capability keys use hyphens or other spellings, while the returned
                    // role uses underscores. For example, "bulk-email-manager" maps to
                    // "bulk_email_manager" and "poweruser" to "power_user".
                    userRole = "bulk_email_manager";
                }
                else if (HasRole(user.extra_capabilities, "poweruser"))
                {
                    userRole = "power_user";
                }
                else if (HasRole(user.extra_capabilities, "social_media_manager"))
                {
                    userRole = "social_media_manager";
                }
                else if (HasRole(user.extra_capabilities, "log_auditor"))
                {
                    userRole = "log_auditor";
                }
                else if (HasRole(user.extra_capabilities, "content-coordinator"))
                {
                    userRole = "content_coordinator";
                }
                else if (HasRole(user.extra_capabilities, "inquiries-coordinator"))
                {
                    userRole = "inquiries_coordinator";
                }
                else if (HasRole(user.extra_capabilities, "user_admin"))
                {
                    userRole = "user_admin";
                }
                else if (HasRole(user.extra_capabilities, "translator"))
                {
                    userRole = "translator";
                }
                else if (HasRole(user.extra_capabilities, "translation-approver"))
                {
                    userRole = "translation_approver";
                }
                else if (HasRole(user.extra_capabilities, "translation-manager"))
                {
                    userRole = "translation_manager";
                }
                else if (HasRole(user.extra_capabilities, "web_designer"))
                {
                    userRole = "web_designer";
                }
                else if (HasRole(user.extra_capabilities, "content-creator-3rd-party"))
                {
                    userRole = "content_creator_3rd_party";
                }
                else if (HasRole(user.extra_capabilities, "inquiries-support-3rd-party"))
                {
                    userRole = "inquiries_support_3rd_party";
                }
            }
            catch (Exception)
            {
            }
            return userRole;
        }


        static bool HasRole(Dictionary<string, bool> capabilities, string role)
        {
            // A key that is present but false counts the same as a missing key. For example,
            // {"guest": false, "translator": true} falls through to translator.
            if (capabilities.ContainsKey(role))
            {
                return capabilities[role];
            }
            else
            {
                return false;
            }
        }


        #endregion

        #endregion
    }
}
