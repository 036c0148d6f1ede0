/*
 * Feeds the plans and guides list page, taking the plans service from the app's Autofac container
 * in the constructor. Paging requests pass the search bar text and the skip and take counts to
 * GetPlanList. Delete requests go to DeletePlan with the current selection.
 */
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Models.PlansAndGuides;
using Jetty_Mobile.Services.PlansAndGuides;
using Autofac;


namespace Jetty_Mobile.ViewModels.PlansAndGuides
{
    public class PlansAndGuidesListPageViewModel : BaseListPageViewModel<PlanModel>
    {
        #region Private Properties
        private IPlansAndGuidesService _plansAndGuidesService;

        #endregion

        #region Public Properties
        #endregion
        
        #region Public Commands

        #endregion

        #region Constructors
        public PlansAndGuidesListPageViewModel() : base()
        {
            _plansAndGuidesService = App.Container.Resolve<IPlansAndGuidesService>();
        }
        #endregion

        #region Protected Methods

        protected async override Task<IEnumerable<PlanModel>> GetListItems(int skipCount, int takeCount)
        {
            return await _plansAndGuidesService.GetPlanList(SearchBarText, skipCount, takeCount);
        }
        #endregion

        #region Public Overrides

        public override async Task<bool> DeleteItem(PlanModel deletedItem)
        {
            // SelectedItem, asserted non-null, is what gets passed to DeletePlan, and that call's
            // result is returned.
            return await _plansAndGuidesService.DeletePlan(SelectedItem!);
        }
        #endregion
    }
}
