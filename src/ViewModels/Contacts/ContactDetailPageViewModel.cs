/*
 * Validates and saves one contact being edited. IsDataValid runs every check and gathers the
 * failure messages into failureReason, which GetInvalidDataMessage returns, so the message only
 * reflects the latest IsDataValid call. SaveData creates the contact when IsNew is set and updates
 * it otherwise, through the contact service that both constructors resolve from the app container.
 * Only a fully successful save copies EditItem into SavedItem.
 */
using Autofac;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services.Contacts;
using Microsoft.Maui.ApplicationModel.Communication;
using System.Diagnostics;
using static Jetty_Mobile.Helpers.Utility.Validators;

namespace Jetty_Mobile.ViewModels.Contacts
{
    public class ContactDetailPageViewModel : BaseDetailPageViewModel<UserModel>
    {
        IContactService _contactService;

        /// <summary>
        /// Newline-joined messages from the latest IsDataValid run; it is cleared at the start of
        /// every run.
        /// </summary>
        private string failureReason = "";

        /// <summary>
        /// These flags are read from the MAUI communication defaults on each access, not cached.
        /// </summary>
        public bool CanEmail => Microsoft.Maui.ApplicationModel.Communication.Email.Default.IsComposeSupported;
        public bool CanPhone => Microsoft.Maui.ApplicationModel.Communication.PhoneDialer.Default.IsSupported;
        public bool CanSMSText => Microsoft.Maui.ApplicationModel.Communication.Sms.Default.IsComposeSupported;
        
        #region Constructor(s)

        public ContactDetailPageViewModel() : base()
        {
            _contactService = App.Container.Resolve<IContactService>();
        }

        public ContactDetailPageViewModel(UserModel contact) : base(contact)
        {
            _contactService = App.Container.Resolve<IContactService>();
        }

        #endregion Constructor(s)

        #region Base Methods

        /// <summary>
        /// The checks do not stop at the first failure, so every problem is reported together. Only
        /// first name is required; email, phone and SMS are checked only when not blank. For
        /// example, a blank first name plus a bad email gives two message lines and false.
        /// </summary>
        public override bool IsDataValid()
        {
            DataIsValid = true;
            failureReason = "";
            
            // Try to get all failures so we can report them.
            if (String.IsNullOrWhiteSpace(EditItem.first_name))
            {
                AppendFailureReason(AppStrings.Error_FirstName);
                DataIsValid = false;
            }
            if (!String.IsNullOrWhiteSpace(EditItem.email))
                if (!Validators.IsValidEmail(EditItem.email))
                {
                    AppendFailureReason(AppStrings.Error_EmailAddress);
                    DataIsValid = false;
                }
            if (!String.IsNullOrWhiteSpace(EditItem.phone))
                if (!Validators.IsValidPhoneNumber(EditItem.phone))
                {
                    AppendFailureReason(AppStrings.Error_PhoneNumber);
                    DataIsValid = false;
                }
            // The SMS number reuses the phone message, so a bad phone and a bad SMS produce the
            // same line twice.
            if (!String.IsNullOrWhiteSpace(EditItem.sms))
                if (!Validators.IsValidPhoneNumber(EditItem.sms))
                {
                    AppendFailureReason(AppStrings.Error_PhoneNumber);
                    DataIsValid = false;
                }
            return DataIsValid;
        }

        /// <summary>
        /// Adds no leading separator: "A" and then "B" give "A\nB".
        /// </summary>
        private void AppendFailureReason(string reason)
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

        /// <summary>
        /// Returns AppStrings.SaveData_Ok on success; any other string is an error message, and the
        /// success check at the end compares against that value.
        /// </summary>
        public async override Task<string> SaveData()
        {
            string response = AppStrings.SaveData_Ok;
            try
            {
                if (IsNew)
                {
                    int newId = await _contactService.CreateContact(EditItem);
                    // A zero or negative id counts as a failed create, and EditItem.id stays
                    // unchanged.
                    if (newId <= 0)
                        response = AppStrings.Users_CreateError;
                    else
                    {
                        // The new id is stored before the clone below, so SavedItem carries it.
                        EditItem.id = newId;
                    }
                }
                else
                {
                    bool success = await _contactService.UpdateContact(EditItem);
                    if (!success)
                        response = AppStrings.Users_UpdateError;
                }
                if (response == AppStrings.SaveData_Ok)
                {
                    SavedItem = JsonUtil.Clone(EditItem);
                }
            }
            catch (Exception ex)
            {
                // The exception text becomes the return value, so callers see it as a failure
                // message.
                response = ex.Message;
                string thisFile = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                string thisMethod = new System.Diagnostics.StackTrace(true).GetFrame(0).GetMethod().Name;
                ErrLog.Log(thisFile, thisMethod, ex);
            }
            return response;
        }

        #endregion Base Methods
    }
}
