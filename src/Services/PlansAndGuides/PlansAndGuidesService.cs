/*
 * Builds plan and guide endpoint URLs, sends them through the inherited HTTP requester, and maps
 * the responses to plan models or a success flag. The networked methods log any exception and
 * return their starting default instead of throwing.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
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
            try
            {
                string url = ServiceEndpointUrls.DeletePlanOrGuide.SetNamelessParam(plan.id).GetURL();
                // A null plan or a failed request throws here and is caught below, so the method
                // returns false.
                success = HttpUtil.WasOperationSuccessful(await _httpRequester.DeleteAsync(url));
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return success;
        }

        public async Task<PlanModel> GetPlanDetail(Guid planID)
        {
            PlanModel detail = new PlanModel();
            // The integer id is read from the Guid's first four bytes, which ToByteArray stores
            // little-endian, so a Guid beginning 0000002a yields 42 on a little-endian device.
            try
            {
                // PlanID carries the server's int id (PlanModel.PlanID)
                string url = ServiceEndpointUrls.GetPlanOrGuideDetail.SetNamelessParam(BitConverter.ToInt32(planID.ToByteArray())).GetURL();
                detail = await _httpRequester.GetAsync<PlanModel>(url);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
            // On failure this is the new model created above rather than null.
            return detail;
        }

        public async Task<IEnumerable<PlanModel>> GetPlanList(string searchValue, int skip, int take)
        {
            List<PlanModel> list = new List<PlanModel>();
            try
            {
                // Pages start at 1, and integer division floors the offset. Skip 40 with take 20
                // gives page 3, and skip 30 with take 20 gives page 2. A take of zero throws
                // DivideByZeroException, which is logged, and the empty list is returned.
                string url = ServiceEndpointUrls.GetPlansAndGuidesList
                    .SetParam("per_page", take)
                    .SetParam("page", (skip / take) + 1)
                    .SetNotEmptyParam("search", searchValue)
                    .GetURL();
                list = await _httpRequester.GetAsync<List<PlanModel>>(url);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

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
