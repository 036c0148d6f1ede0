/*
 * View model for a plan's detail page, built on the generic detail-page base with PlanModel as the
 * item type. Each constructor resolves the plans service from the app container. GetPlanDetail
 * refreshes SavedItem from that service and derives EditItem from it, and the save overrides
 * supply validation, the error message and the save result.
 */
using Jetty_Mobile.Services.PlansAndGuides;
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Models.PlansAndGuides;
using Jetty_Mobile.Resources.Localization;
using Autofac;
using Jetty_Mobile.Helpers.Utility;

namespace Jetty_Mobile.ViewModels.PlansAndGuides
{
    public class PlanDetailPageViewModel : BaseDetailPageViewModel<PlanModel>
    {
        #region Private Properties
        private IPlansAndGuidesService _planService;
        #endregion

        #region Public Properties
        #endregion

        #region Public Commands
        #endregion

        #region Constructors
        public PlanDetailPageViewModel() : base()
        {
            _planService = App.Container.Resolve<IPlansAndGuidesService>();
        }
        public PlanDetailPageViewModel(PlanModel plan) : base(plan)
        {
            _planService = App.Container.Resolve<IPlansAndGuidesService>();
        }
        #endregion

        public async Task GetPlanDetail()
        {
            // Needs a SavedItem whose PlanID has a value; otherwise the call to Value throws.
            SavedItem = await _planService.GetPlanDetail(SavedItem.PlanID!.Value);
            EditItem = SavedItem.Clone();
        }

        #region SaveData implmentation

        public override bool IsDataValid()
        {
            // Validation always passes, and DataIsValid records that.
            DataIsValid = true;

            return DataIsValid;
        }

        public override string GetInvalidDataMessage()
        {
            return AppStrings.SaveData_DefaultEntryErrorsMessage;
        }

        public async override Task<string> SaveData()
        {
            // Returns success after a fixed two-second delay.
            await Task.Delay(2000);

            return AppStrings.SaveData_Ok;
        }

        #endregion

    }
}
