/*
 * Declares async create, update, delete, detail and paged search operations over PlanModel, with
 * detail lookups keyed by a Guid.
 */
using Jetty_Mobile.Models.PlansAndGuides;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.PlansAndGuides;
internal interface IPlansAndGuidesService
{
    Task<int> CreatePlan(PlanModel plan);
    Task<bool> DeletePlan(PlanModel plan);
    Task<PlanModel> GetPlanDetail(Guid planID);
    Task<IEnumerable<PlanModel>> GetPlanList(string searchValue, int skip, int take);
    Task<bool> UpdatePlan(PlanModel plan);
}
