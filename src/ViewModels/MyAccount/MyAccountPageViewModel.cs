/*
 * Backs the account details page. It loads the signed-in user's record, validates edits and saves
 * them through the account service. Loading keeps the fetched record as SavedItem and puts a clone
 * in EditItem, which the checks and the save work on. A successful save replaces SavedItem with a
 * clone of EditItem. IsDataValid must run before GetInvalidDataMessage, because it rebuilds the
 * shared failureReason text. The auto-save flag is stored both in the local user settings table
 * and in AppSettings.
 */
using Autofac;
using Jetty_Mobile.DeviceDB;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.MyAccount;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services;
using Jetty_Mobile.Services.MyAccount;
using Jetty_Mobile.Views.Login;
using Newtonsoft.Json;
using System.Diagnostics;

namespace Jetty_Mobile.ViewModels.MyAccount
{
    public class MyAccountPageViewModel : BaseDetailPageViewModel<MyAccountModel>
    {
        private IMyAccountService _myAccountService;
        /// <summary>
        /// Newline-separated list of validation errors, rebuilt by each IsDataValid call.
        /// </summary>
        string failureReason = "";
        private bool _isAutoSaveVisible = false;
        private bool _autoSaveChanges = AppSettings.AutoSaveChanges;
        public bool IsAutoSaveVisible
        {
            get => _isAutoSaveVisible;
            set => SetValue(ref _isAutoSaveVisible, value);
        }

        /// <summary>
        /// The auto-save label uses the normal text color when auto-save is on and the muted label
        /// color when it is off.
        /// </summary>
        public Color AutoSaveTextColor { get => AutoSaveChanges ? AppColors.AppText : AppColors.LabelText; }
        public bool AutoSaveChanges
        {
            get => _autoSaveChanges;
            set
            {
                SetValue(ref _autoSaveChanges, value);
                OnPropertyChanged(nameof(AutoSaveTextColor));
            }
        }
        private bool _updatingCache = false;
        public bool UpdatingCache
        {
            get => _updatingCache;
            set
            {
                SetValue(ref _updatingCache, value);
                OnPropertyChanged(nameof(NotUpdatingCache));
            }
        }
        /// <summary>
        /// Inverse of UpdatingCache, raised by its setter for bindings that need the opposite
        /// value.
        /// </summary>
        public bool NotUpdatingCache { get => !_updatingCache; }
        public MyAccountPageViewModel()
        {
            _myAccountService = App.Container.Resolve<IMyAccountService>();
            ((BaseService)_myAccountService).OnLoginTokenExpired += Service_LoginTokenExpired;
        }

        public async Task<bool> GetMyAccountDetail()
        {
            bool success = true;

            try
            {
                SavedItem = await _myAccountService.GetMyAccountDetail(AppSettings.UserID);
                // A null result returns false and leaves EditItem as it was.
                if (SavedItem == null)
                {
                    success = false;
                }
                else
                {
                    EditItem = SavedItem.Clone();
                }
            }
            catch (Exception ex)
            {
                success = false;
                // Passes the file and method name of the current stack frame to the error log.
                var thisFile = new StackTrace(true).GetFrame(0).GetFileName();
                var thisMethod = new StackTrace(true).GetFrame(0).GetMethod().Name;
                ErrLog.Log(thisFile, thisMethod, ex);
            }

            return success;
        }

        public override bool IsDataValid()
        {
            // Starts from valid with no reasons, then each failed check adds a reason. All checks
            // run, so every problem is reported together.
            DataIsValid = true;
            failureReason = "";

            if (string.IsNullOrWhiteSpace(EditItem.FirstName) == true)
            {
                AppendFailureReason(AppStrings.Error_FirstName);
                DataIsValid = false;
            }
            // Email, phone and SMS number are optional and only checked when not blank. The first
            // name is always required. For example, a blank first name plus a bad email gives two
            // lines of reasons and returns false.
            if (string.IsNullOrWhiteSpace(EditItem.Email) == false && EditItem.Email.IsValidEmail() == false)
            {
                AppendFailureReason(AppStrings.Error_EmailAddress);
                DataIsValid = false;
            }
            if (string.IsNullOrWhiteSpace(EditItem.Phone) == false && EditItem.Phone.IsValidPhoneNumber() == false)
            {
                AppendFailureReason(AppStrings.Error_PhoneNumber);
                DataIsValid = false;
            }
            if (string.IsNullOrWhiteSpace(EditItem.SmsTextNumber) == false && EditItem.SmsTextNumber.IsValidPhoneNumber() == false)
            {
                AppendFailureReason(AppStrings.Error_MobileNumber);
                DataIsValid = false;
            }
            
            return DataIsValid;
        }

        void AppendFailureReason(string reason)
        {
            if (failureReason == "")
            {
                failureReason = reason;
            }
            else
            {
                failureReason += "\n" + reason;
            }
        }

        public override string GetInvalidDataMessage()
        {
            return failureReason;
        }

        public override async Task<string> SaveData()
        {
            string response = AppStrings.SaveData_Ok;
            try
            {
                bool success = await _myAccountService.UpdateMyAccount(EditItem);
                // Returns the SaveData_Ok string on success, Users_UpdateError when the service
                // reports failure, and the exception message when the call throws.
                if (success == false)
                {
                    response = AppStrings.Users_UpdateError;
                }
                if (response == AppStrings.SaveData_Ok)
                {
                    //Save went good... Need a fresh clone as SavedItem
                    SavedItem = EditItem.Clone();
                }
            }
            catch (Exception ex)
            {
                response = ex.Message;
                var thisFile = new StackTrace(true).GetFrame(0).GetFileName();
                var thisMethod = new StackTrace(true).GetFrame(0).GetMethod().Name;
                ErrLog.Log(thisFile, thisMethod, ex);
            }
            return response;
        }

        public void SaveAutoSaveSetting()
        {
            LocalTables.UserSettings.SetAutoSave(AppSettings.UserID, AutoSaveChanges);
            AppSettings.AutoSaveChanges = AutoSaveChanges;
        }
        
        public void ToggleAutoSaveSetting()
        {
            AutoSaveChanges = !AutoSaveChanges;
            // Toggling saves right away, so the flag is written to the local table and AppSettings
            // on every tap.
            SaveAutoSaveSetting();
        }
    }
}
