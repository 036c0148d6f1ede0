/*
 * Wraps the server's template endpoints: create, update, delete, fetch one template's detail, and
 * read paged lists filtered by parent or search text. It also keeps a local TemplateParents table
 * in step with the server. Each network method catches exceptions, logs them through ErrLog and
 * returns a fallback value instead of throwing. Creating a template triggers
 * DownloadTemplateParentList, which pages through GetTemplateList until it gets a short page and
 * then replaces the table's contents. GetTemplateParentList reads that table back without any
 * network call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Enums;
using System.Net.Http;
using Jetty_Mobile.Helpers.Utility;
using static Jetty_Mobile.DeviceDB.LocalTables;

namespace Jetty_Mobile.Services.Templates
{
    public class TemplateService : BaseService, ITemplateService
    {

        public async Task<int> CreateTemplate(TemplateModel template) //returns template ID
        {
            // The status is forced to publish and an id of 0 is replaced with null before posting,
            // whatever the caller set.
            template.status = JettyItemStatus.publish.ToString();
            if (template.id == 0) template.id = null;
            TemplateModel addResult = new TemplateModel();
            try
            {
                string url = ServiceEndpointUrls.CreateTemplate.GetURL(true);
                addResult = await _httpRequester.PostAsyncWithCustomContentResult<TemplateModel>(url, template);
                // The parent list is refreshed only after a successful post.
                // DownloadTemplateParentList catches its own errors, so a failed refresh does not
                // lose the returned id.
                await DownloadTemplateParentList(); //update parent list
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, "TemplateService.cs", nameof(CreateTemplate));
            }
            // Yields 0 when the post threw, returned null or came back without an id.
            return addResult?.id ?? 0;
        }

        public async Task<bool> DeleteTemplate(TemplateModel template)
        {
            bool success = false;
            try
            {
                // The template's id becomes the unnamed path parameter of the delete URL.
                string url = ServiceEndpointUrls.DeleteTemplate.SetNamelessParam(template.id).GetURL(true);
                HttpResponseMessage response = await _httpRequester.DeleteAsync(url);
                success = HttpUtil.WasOperationSuccessful(response);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, "TemplateService.cs", nameof(DeleteTemplate));
            }
            return success;
        }

        public async Task<TemplateModel> GetTemplateDetail(int templateID)
        {
            // If the request throws, this default instance is returned, so the caller gets an
            // empty model rather than null.
            TemplateModel detail = new TemplateModel();

            try
            {
                string url = ServiceEndpointUrls.GetTemplateDetail.SetNamelessParam(templateID).GetURL(true);
                detail = await _httpRequester.GetAsync<TemplateModel>(url);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, "TemplateService.cs", nameof(GetTemplateDetail));
            }
            return detail;
        }

        public async Task<IEnumerable<TemplateModel>> GetTopLevelTemplateList()
        {
            IEnumerable<TemplateModel> list = new List<TemplateModel>();

            try
            {
                // Parent 0 selects top-level templates. Only page 1 with 25 items is fetched, so
                // further top-level templates are not returned.
                list = await GetChildTemplateList(0, 0, 25); //searching where parent is 0
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, "TemplateService.cs", nameof(GetTopLevelTemplateList));
            }
            return list;
        }

        public async Task<IEnumerable<TemplateModel>> GetTemplateList(int skip, int take, string searchValue = null) //all templates
        {
            List<TemplateModel> list = new List<TemplateModel>();
            // Converts an offset into a 1-based page, rounding down. For skip 50 and take 25 this
            // gives page 3, and for skip 30 and take 25 it gives page 2. This runs outside the
            // try, so a take of 0 throws to the caller.
            int pageNumber = (skip / take) + 1;

            try
            {
                string url = ServiceEndpointUrls.GetTemplateList
                   .SetParam("per_page", take)
                   .SetParam("page", pageNumber)
                   .SetNotEmptyParam("search", searchValue)
                   .GetURL(true);

                list = await _httpRequester.GetAsync<List<TemplateModel>>(url);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, "TemplateService.cs", nameof(GetTemplateList));
                // Unlike the other list methods, a failure here returns null, which is how
                // DownloadTemplateParentList tells a failed page from an empty one.
                list = null;
            }
            return list;
        }

        public async Task<int> GetChildTemplateCount(int parentId) //How many children does the parent template have?
        {
            int retVal = 0;
            List<TemplateModel> list = new List<TemplateModel>();
            // Only the first page of 100 is read, so the count never exceeds 100.
            int take = 100;
            int pageNumber = 1;

            try
            {
                string url = ServiceEndpointUrls.GetTemplateList
                    .SetParam("per_page", take)
                    .SetParam("page", pageNumber)
                    .SetParam("parent", parentId)
                    .GetURL(true);

                list = await _httpRequester.GetAsync<List<TemplateModel>>(url);
                // If the response deserializes to null, this throws, the catch logs it, and 0 is
                // returned.
                retVal = list.Count;
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, "TemplateService.cs", nameof(GetChildTemplateCount));
            }


            return retVal;
        }

        public async Task<IEnumerable<TemplateModel>> GetChildTemplateList(int parentId, int skip, int take, string searchValue = null)
        {
            List<TemplateModel> list = new List<TemplateModel>();
            // The page is derived the same way as in GetTemplateList, with the same rounding and
            // divide-by-zero behaviour.
            int pageNumber = (skip / take) + 1;

            try
            {
                string url = ServiceEndpointUrls.GetTemplateList
                    .SetParam("per_page", take)
                    .SetParam("page", pageNumber)
                    .SetParam("parent", parentId)
                    .SetNotEmptyParam("search", searchValue)
                    .GetURL(true);

                list = await _httpRequester.GetAsync<List<TemplateModel>>(url);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, "TemplateService.cs", nameof(GetChildTemplateList));
            }
            return list;
        }

        public async Task<bool> UpdateTemplate(TemplateModel template)
        {
            bool success = false;

            try
            {
                string url = ServiceEndpointUrls.UpdateTemplate.SetNamelessParam(template.id).GetURL(true);
                // Updates go out as a POST to the URL that carries the template's id. Success is
                // judged from the response, and false is returned if the call throws.
                HttpResponseMessage result = await _httpRequester.PostAsync(url, template);
                success = HttpUtil.WasOperationSuccessful(result);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, "TemplateService.cs", nameof(UpdateTemplate));
                success = false;
            }

            return success;
        }

        public async Task<IEnumerable<TemplateModel>> DownloadTemplateParentList()
        {
            // skipCount and take must stay equal (100 each), so the offset advances exactly one
            // page per pass: skip 0 is page 1 and skip 100 is page 2.
            int skipCount = 0;
            int take = 100;
            List<TemplateModel> list = new List<TemplateModel>();
            bool moreItems = false;

            try
            {
                do
                {
                    IEnumerable<TemplateModel> rawList = await GetTemplateList(skipCount, take);
                    if (rawList == null)
                    {
                        // past the last full page the server answers rest_post_invalid_page_number; any other failure keeps the stored list
                        if (skipCount == 0 || HttpUtil.GetLastErrorDetails().code != "rest_post_invalid_page_number")
                            throw new HttpRequestException(HttpUtil.LastResponseErrorMessage);
                        // With exactly 200 templates, the third request is past the last page and
                        // returns null with that error code, so the loop ends normally.
                        moreItems = false;
                    }
                    else
                    {
                        list.AddRange(rawList);
                        skipCount += 100;
                        // Only a full page suggests more items. For 250 templates the pages hold
                        // 100, 100 and 50, and the loop stops after the third.
                        moreItems = rawList.Count() == take;
                    }
                } while (moreItems == true);

                // The table is cleared only after every page has arrived. A throw inside the loop
                // jumps past both the clear and the save.
                TemplateParents.ClearTableContents();
                TemplateParents.SaveDownloadedItems(list);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, "TemplateService.cs", nameof(DownloadTemplateParentList), true);
            }
            // After a failure this still returns whatever pages were gathered, which may be a
            // partial list even though the table was left unchanged.
            return list;
        }

        public IEnumerable<TemplateParentModel> GetTemplateParentList()
        {
            List<TemplateParentModel> retVal = new List<TemplateParentModel>();
            // Reads the stored rows ordered by SortIndex and maps each row's TemplateID to the
            // model's id.
            var templateParents = TemplateParents.GetList("SortIndex");
            foreach(var template in templateParents)
            {
                retVal.Add(new TemplateParentModel()
                {
                    id = template.TemplateID,
                    Title = template.Title,
                    SortIndex = template.SortIndex,
                    DisplayDepth = template.DisplayDepth
                });
            }
            return retVal;
        }
    }
}
