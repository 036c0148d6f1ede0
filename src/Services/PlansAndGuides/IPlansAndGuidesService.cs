using Jetty_Mobile.Models.PlansAndGuides;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.PlansAndGuides;
internal interface IPlansAndGuidesService
{
    Task<int> CreatePlan(PlanModel post);
    Task<bool> DeletePlan(PlanModel post);
    Task<PlanModel> GetPlanDetail(Guid postID);
    Task<IEnumerable<PlanModel>> GetPlanList(string searchValue, int skip, int take);
    Task<bool> UpdatePlan(PlanModel post);
}
