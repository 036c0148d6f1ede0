using Jetty_Mobile.Models.PlansAndGuides;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.PlansAndGuides
{
    public class PlansAndGuidesService : BaseService, IPlansAndGuidesService
    {
        public async Task<int> CreatePlan(PlanModel plan)
        {
            int newID = 0;

            await Task.Delay(100);

            return newID;
        }

        public async Task<bool> DeletePlan(PlanModel plan)
        {
            bool success = false;

            await Task.Delay(2000);

            return success;
        }

        public async Task<PlanModel> GetPlanDetail(Guid planID)
        {
            await Task.Delay(100);
            return new PlanModel
            { };
        }

        public async Task<IEnumerable<PlanModel>> GetPlanList(string searchValue, int skip, int take)
        {
            await Task.Delay(100);
            List<PlanModel> list = new List<PlanModel>();

            return list;
        }

        public async Task<bool> UpdatePlan(PlanModel plan)
        {
            bool success = false;

            await Task.Delay(100);

            return success;
        }

    }
}
