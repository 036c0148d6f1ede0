/*
 * Wraps the inquiry endpoints of a remote service for the app, turning each HTTP call into a bool,
 * a model or a list, with exceptions logged and never rethrown from inside the try blocks. Create,
 * update and activity calls post data and report whether the response counts as successful. The
 * list call fetches a page of inquiries and then the tag list, joining tags onto each inquiry by
 * id. Inquiry categories are read from a local table unless a refresh is asked for, in which case
 * they are downloaded and the table is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jetty_Mobile.DeviceDB.DBEntities;
using static Jetty_Mobile.DeviceDB.LocalTables;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.Inquiry;
using Jetty_Mobile.Models.Tags;

namespace Jetty_Mobile.Services.Inquiry
{
    public class InquiryService : BaseService, IInquiryService
    {

        public async Task<bool> CreateInquiry(InquiryPostModel inquiry)
        {
            bool success = true;

            try
            {
                string url = ServiceEndpointUrls.CreateInquiry.GetURL(true);
                var result = await _httpRequester.PostAsync(url, inquiry);
                // The starting value of true is always overwritten here or by the catch, so the
                // result reflects only the response check or a thrown exception.
                success = HttpUtil.WasOperationSuccessful(result);
            }
            catch (Exception ex)
            {
                success = false;
                ErrLog.Log(ex);
            }

            return success;
        }

        public async Task<bool> DeleteInquiry(InquiryModel inquiry)
        {
            bool success = true;

            await Task.Delay(2000);

            return success;
        }



        public async Task<InquiryModel> GetInquiryDetail(int inquiryID)
        {
            // On any failure the caller gets this empty model rather than null, so it can be bound
            // without a null check.
            InquiryModel retVal = new InquiryModel();

            try
            {
                string url = ServiceEndpointUrls.GetInquiryDetail.SetNamelessParam(inquiryID).GetURL(true);
                retVal = await _httpRequester.GetAsync<InquiryModel>(url);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }


            return retVal;
        }




        public async Task<IEnumerable<InquiryModel>> GetInquiryList(string searchValue, int skip, int take)
        {
            List<InquiryModel> retList = new List<InquiryModel>();
            // Example: skip 40 and take 20 give page 3. This runs before the try, so a take of
            // zero throws DivideByZeroException to the caller instead of being logged.
            int pageNumber = (skip / take) + 1;  //We need to change the paging style to match WordPress's

            try
            {
                string url = ServiceEndpointUrls.GetInquiryList.SetParam("per_page", take)
                                                                .SetParam("page", pageNumber)
                                                                .SetNotEmptyParam("search", searchValue)
                                                                .GetURL(true);

                List<InquiryModel> list = await _httpRequester.GetAsync<List<InquiryModel>>(url);

                // Tags are fetched in a single request of at most 100, so only tags in that page
                // can be matched below.
                url = ServiceEndpointUrls.GetTagList.SetParam("per_page", 100).GetURL(true);

                var tagList = await _httpRequester.GetAsync<List<TagModel>>(url);

                foreach (InquiryModel item in list)
                {
                    // Each inquiry gets every fetched tag whose id appears in its own tag id list;
                    // if either list is null the loop throws and the catch below takes over.
                    item.tagDisplay = tagList.Where(t => item.tags.Contains(t.id)).ToList();
                    retList.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Items are added one by one above, so the list is reset here to return nothing
                // rather than a partly filled page.
                retList = new List<InquiryModel>();
                ErrLog.Log(ex);
            }


            return retList;
        }

        public async Task<bool> UpdateInquiry(InquiryPostModel inquiry)
        {
            bool success = true;

            try
            {
                string url = ServiceEndpointUrls.UpdateInquiry.SetNamelessParam(inquiry.id).GetURL(true);
                var result = await _httpRequester.PostAsync(url, inquiry);
                success = HttpUtil.WasOperationSuccessful(result);

                // Only a failed update stores the response's error message and debug output; a
                // thrown exception skips both and is only logged.
                if (!success)
                {
                    await HttpUtil.SetLastResponseErrorMessage(result);
                    await HttpUtil.DebugResult(result);
                }
            }
            catch (Exception ex)
            {
                success = false;
                ErrLog.Log(ex);

            }

            return success;


        }



        public async Task<bool> CreateInquiryActivity(int inquiryID, string activityType, string content)
        {
            bool success = true;

            try
            {
                string url = ServiceEndpointUrls.CreateInquiryActivity.SetParam("post_id", inquiryID)
                                                                      .SetParam("type", activityType)
                                                                      .SetParam("content", content)
                                                                      .GetURL(true);


                // All values travel in the query string, so the post has no body.
                HttpResponseMessage? result = await _httpRequester.PostAsync(url, null);
                success = HttpUtil.WasOperationSuccessful(result);
            }
            catch (Exception ex)
            {
                success = false;
                ErrLog.Log(ex);
            }

            return success;

        }

        public async Task<IEnumerable<CategoryModel>> GetInquiryCategoryList(bool refresh = false)
        {
            // Returned unchanged if reading the cache or downloading throws.
            IEnumerable<CategoryModel>? list = new List<CategoryModel>();

            try
            {
                if (refresh)
                {
                    list = await DownloadInquiryCategoryList();
                }
                else
                {
                    // The offline path reads cached rows from the local table and makes no network
                    // call.
                    IEnumerable<InquiryCategory> cachedCategories = InquiryCategories.GetList("CategoryName");
                    list = CategoryModel.ToFlatList(cachedCategories);
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return list;
        }

        public async Task<IEnumerable<CategoryModel>> DownloadInquiryCategoryList()
        {
            List<CategoryModel> list = new List<CategoryModel>();

            try
            {
                string url = ServiceEndpointUrls.GetInquiryCategoryList.GetURL(true);
                list = await _httpRequester.GetAsync<List<CategoryModel>>(url);

                // The cache is cleared and refilled only when a list came back, so a null response
                // leaves the earlier categories in place.
                if (list != null)
                {
                    InquiryCategories.ClearTableContents();
                    InquiryCategories.SaveDownloadedItems(list);
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, "", "DownloadInquiryCategoryList", true);
            }


            return list;
        }


    }
}
