/*
 * View model for a checklist detail page. Both constructors resolve the checklist service from the
 * app's container, and validation always reports the data as valid. Saving only waits two seconds
 * before returning the localized success text.
 */
using Autofac;

using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Checklists;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services.Checklists;

namespace Jetty_Mobile.ViewModels.Checklists
{
    public class ChecklistDetailPageViewModel : BaseDetailPageViewModel<ChecklistModel>
    {
        #region Properties and Variables

        private IChecklistService _checklistService;

        #endregion Properties and Variables

        #region Constructors

        public ChecklistDetailPageViewModel() : base()
        {
            _checklistService = App.Container.Resolve<IChecklistService>();
            
        }

        public ChecklistDetailPageViewModel(ChecklistModel checklist) : base(checklist)
        {
            _checklistService = App.Container.Resolve<IChecklistService>();
        }

        #endregion Constructors

        #region Validation

        public override bool IsDataValid()
        {


            // Sets the DataIsValid flag as well as returning it, so later reads of that flag see
            // true after this call.
            DataIsValid = true;

            return DataIsValid;
        }

        public override string GetInvalidDataMessage()
        {
            // Gives one fixed localized entry-error message, whatever the data holds.
            return AppStrings.SaveData_DefaultEntryErrorsMessage;
        }

        #endregion Validation

        #region Methods

        /// <summary>
        /// Save Data to back end and update (non-detail)property values
        /// </summary>
        /// <returns>Messages associated with call</returns>
        public async override Task<string> SaveData()
        {
            // Just delays two seconds and then returns the success string; nothing is sent from
            // this view model.
            await Task.Delay(2000);
            return AppStrings.SaveData_Ok;
        }

        #endregion Methods
    }
}
