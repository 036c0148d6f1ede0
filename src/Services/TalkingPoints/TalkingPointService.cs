/*
 * Reads and writes talking points through REST calls and answers category questions from a local
 * device table. Category data moves in one direction: LoadCompleteCategoryList pages through the
 * server's category list, DownloadTalkingPointCategoryList replaces the local table with that
 * result, and each talking point fetched afterwards gets its categoryDisplay by matching its
 * category IDs against that table. Because of this order, categoryDisplay reflects whatever the
 * local table last held, and it is empty if the table was never filled. Most methods log errors
 * and return an empty, false or zero result, but LoadCompleteCategoryList logs and rethrows.
 */
using Jetty_Mobile.DeviceDB;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.TalkingPoints;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.TalkingPoints
{
    public class TalkingPointService : BaseService, ITalkingPointService
    {
        /// <summary>
        /// Sends the caller's model to the create route and returns the server-assigned id. The
        /// same instance is changed in place: its status becomes publish before sending and is set
        /// back to draft if the create fails.
        /// </summary>
        public async Task<int> CreateTalkingPoint(TalkingPointModel talkingPoint)
        {
            talkingPoint.status = JettyItemStatus.publish.ToString();
            // An id of 0 marks an unsaved item. Clearing the id and the four timestamp fields to
            // null means the create request carries no ID or dates of its own.
            if (talkingPoint.id == 0)
            {
                talkingPoint.id = null;
                talkingPoint.date = null;
                talkingPoint.date_gmt = null;
                talkingPoint.modified = null;
                talkingPoint.modified_gmt = null;
            }

            TalkingPointModel? addResult = new TalkingPointModel();
            
            try
            {
                var url = ServiceEndpointUrls.CreateTalkingPoint.GetURL();
                addResult = await _httpRequester.PostAsyncWithCustomContentResult<TalkingPointModel>(url, talkingPoint);

                // A null result or a returned id of 0 counts as a failed create. The draft status
                // lets the caller see the failure without an exception.
                if (addResult == null || addResult.id == 0)
                {
                    talkingPoint.status = JettyItemStatus.draft.ToString();
                }
            }
            catch (Exception ex)
            {
                talkingPoint.status = JettyItemStatus.draft.ToString();
                ErrLog.Log(ex);
            }

            // The result is 0 when the server returned nothing.
            return addResult == null ? 0 : addResult.id.Value;
        }

        /// <summary>
        /// Replaces the delete route's ID segment with the item's id.
        /// HttpUtil.WasOperationSuccessful decides the result, and an exception gives false.
        /// </summary>
        public async Task<bool> DeleteTalkingPoint(TalkingPointModel talkingPoint)
        {
            bool success = false;

            try
            {
                var url = ServiceEndpointUrls.DeleteTalkingPoint.SetNamelessParam(talkingPoint.id)
                                                                .GetURL();

                HttpResponseMessage response = await _httpRequester.DeleteAsync(url);
                success = HttpUtil.WasOperationSuccessful(response);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return success;
        }

        /// <summary>
        /// On failure this returns the empty model created above. On success it fills
        /// categoryDisplay from the local category table before returning.
        /// </summary>
        public async Task<TalkingPointModel> GetTalkingPointDetail(int talkingPointID)
        {
            TalkingPointModel talkingPoint = new();

            try
            {
                var url = ServiceEndpointUrls.GetTalkingPointDetail.SetNamelessParam(talkingPointID)
                                                                      .GetURL();

                talkingPoint = await _httpRequester.GetAsync<TalkingPointModel>(url);
                talkingPoint = LoadCategoryList(talkingPoint);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return talkingPoint;
        }

        /// <summary>
        /// Fetches every page of 100 until a page comes back short. For example, 250 items take
        /// three requests (100, 100, 50), and exactly 200 items also take three, because the third
        /// page returns 0.
        /// </summary>
        public async Task<IEnumerable<TalkingPointModel>> GetFullTalkingPointList(string? searchValue = null)
        {
            List<TalkingPointModel> list = new();

            var take = 100;
            var skip = 0;
            // The page number is 1-based: skip 0 gives page 1, and skip 100 gives page 2.
            var pageNumber = ((skip / take) + 1);

            try
            {
                var url = ServiceEndpointUrls.GetTalkingPointList.SetParam("per_page", take)
                                                                   .SetParam("page", pageNumber)
                                                                   .SetNotEmptyParam("search", searchValue)
                                                                   .GetURL();

                var items = await _httpRequester.GetAsync<List<TalkingPointModel>>(url);
                list.AddRange(items);

                // A full page means more may follow. A short or empty page ends the loop.
                while (items.Count == take)
                {
                    skip += take;
                    pageNumber = ((skip / take) + 1);

                    url = ServiceEndpointUrls.GetTalkingPointList.SetParam("per_page", take)
                                                                   .SetParam("page", pageNumber)
                                                                   .SetNotEmptyParam("search", searchValue)
                                                                   .GetURL();

                    items = await _httpRequester.GetAsync<List<TalkingPointModel>>(url);
                    list.AddRange(items);
                }

                // Categories are filled once, after all pages are collected. If a request throws
                // partway, the list returned holds only the pages added so far, without
                // categories.
                list = LoadCategoryList(list).ToList();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return list;
        }

        /// <summary>
        /// Converts skip and take into a 1-based page number using integer division, so a skip that
        /// is not a multiple of take rounds down. For example, skip 150 with take 100 requests page
        /// 2, which holds items 100 to 199.
        /// </summary>
        public async Task<IEnumerable<TalkingPointModel>> GetTalkingPointList(int skip, int take, 
                                                                              int categoryID = CategoryModel.NoneCategoryID, string? searchValue = null)
        {
            List<TalkingPointModel> list = new();

            var pageNumber = ((skip / take) + 1);

            try
            {
                var url = ServiceEndpointUrls.GetTalkingPointList.SetParam("per_page", take)
                                                                   .SetParam("page", pageNumber)
                                                                   .SetNotEmptyParam("search", searchValue)
                                                                   .SetGreaterThanParam("category", categoryID, CategoryModel.NoCategoryID)
                                                                   .GetURL();

                list = await _httpRequester.GetAsync<List<TalkingPointModel>>(url);
                // If the response is null, the helper's loop throws inside its own try, and the
                // result becomes an empty list.
                list = LoadCategoryList(list).ToList();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return list;
        }

        /// <summary>
        /// Requests only the first page of 100 children, so the count tops out at 100. For example,
        /// 130 children report 100.
        /// </summary>
        public async Task<int> GetChildTalkingPointCount(int parentId)
        {
            int retVal = 0;

            var take = 100;
            var pageNumber = 1;

            try
            {
                var url = ServiceEndpointUrls.GetTalkingPointList.SetParam("per_page", take)
                                                                   .SetParam("page", pageNumber)
                                                                   .SetParam("parent",parentId)
                                                                   .GetURL();

                List<TalkingPointModel> list = await _httpRequester.GetAsync<List<TalkingPointModel>>(url);
                retVal = list.Count;
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Uses the same page arithmetic as GetTalkingPointList but filters by parent instead of by
        /// category.
        /// </summary>
        public async Task<IEnumerable<TalkingPointModel>> GetChildTalkingPointList(int parentID, int skip, int take, string? searchValue = null)
        {
            List<TalkingPointModel> list = new();

            var pageNumber = ((skip / take) + 1);

            try
            {
                var url = ServiceEndpointUrls.GetTalkingPointList.SetParam("per_page", take)
                                                                   .SetParam("page", pageNumber)
                                                                   .SetNotEmptyParam("search", searchValue)
                                                                   .SetParam("parent", parentID)
                                                                   .GetURL();

                list = await _httpRequester.GetAsync<List<TalkingPointModel>>(url);
                list = LoadCategoryList(list).ToList();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return list;
        }

        /// <summary>
        /// Posts the whole model to the update route for its id. Only a failure is logged, recorded
        /// with the HTTP status code.
        /// </summary>
        public async Task<bool> UpdateTalkingPoint(TalkingPointModel talkingPoint)
        {
            bool success = false;

            try
            {
                var url = ServiceEndpointUrls.UpdateTalkingPoint.SetNamelessParam(talkingPoint.id)
                                                                .GetURL();

                var result = await _httpRequester.PostAsync(url, talkingPoint);
                success = HttpUtil.WasOperationSuccessful(result);

                if (!success)
                {
                    //  Only log failure case
                    var thisFile = new StackTrace(true).GetFrame(0).GetFileName();
                    var thisMethod = new StackTrace(true).GetFrame(0).GetMethod().Name;

                    ErrLog.Log(thisFile, thisMethod, result.StatusCode.ToString());
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return success;
        }

        /// <summary>
        /// Reads only the local parents table with no network call, copying TalkingPointID to id
        /// and copying Title.
        /// </summary>
        public IEnumerable<TalkingPointParentModel> GetTalkingPointParentList()
        {
            List<TalkingPointParentModel> list = new();
            try
            {
                var sqlList = LocalTables.TalkingPointParents.GetList();
                foreach (var item in sqlList)
                {
                    list.Add(new TalkingPointParentModel() { id = item.TalkingPointID,
                                                             Title = item.Title });
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return list;
        }

        /// <summary>
        /// Searches the flat local list, so no match returns null from FirstOrDefault. NoneCategory
        /// is returned only when an exception occurs.
        /// </summary>
        public CategoryModel FindCategory(int categoryID)
        {
            try
            {
                var localList = GetTalkingPointCategoryList();
                return localList.Where(f => f.id == categoryID).FirstOrDefault();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                return CategoryModel.NoneCategory;
            }
        }

        /// <summary>
        /// After posting, re-downloads the whole category list so the local table includes the new
        /// category. A failed re-download is logged inside DownloadTalkingPointCategoryList, and
        /// the new id is still returned.
        /// </summary>
        public async Task<int> CreateTalkingPointCategory(CategoryModel category)
        {
            try
            {
                var url = ServiceEndpointUrls.CreateTalkingPointCategory.GetURL();

                category = await _httpRequester.PostAsyncWithCustomContentResult<CategoryModel>(url, category);

                await DownloadTalkingPointCategoryList();

                return category == null ? 0 : category.id;

            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                return 0;
            }
        }

        /// <summary>
        /// CategoryModel.ToFlatList turns the local table rows into a flat list. Errors leave it
        /// empty.
        /// </summary>
        public IEnumerable<CategoryModel> GetTalkingPointCategoryList()
        {
            List<CategoryModel> list = new();

            try
            {
                var sqlList = LocalTables.TalkingPointCategories.GetList();
                list = CategoryModel.ToFlatList(sqlList);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return list;
        }

        /// <summary>
        /// Builds the same local rows into a hierarchy, passing addNone through to
        /// CategoryModel.ToHierarchicalList.
        /// </summary>
        public IEnumerable<CategoryModel> GetTalkingPointCategoryHierarchy(bool addNone = false)
        {
            List<CategoryModel> list = new();

            try
            {
                var sqlList = LocalTables.TalkingPointCategories.GetList();
                list = CategoryModel.ToHierarchicalList(sqlList, addNone);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return list;
        }

        /// <summary>
        /// The server fetch runs before the table is cleared. Because LoadCompleteCategoryList
        /// rethrows, a failed fetch leaves the old table and the AreTalkingPointsAvailable flag
        /// unchanged and returns an empty list.
        /// </summary>
        public async Task<IEnumerable<CategoryModel>> DownloadTalkingPointCategoryList()
        {
            try
            {
                var list = await LoadCompleteCategoryList();
                Helpers.Settings.AppSettings.AreTalkingPointsAvailable = list.Count() > 0;

                LocalTables.TalkingPointCategories.ClearTableContents();
                LocalTables.TalkingPointCategories.SaveDownloadedItems(list);
                return list;
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, isCriticalError: true);
                return new List<CategoryModel>();
            }
        }

        /// <summary>
        /// Walks pages of 100 until a page comes back short. For example, 230 categories take three
        /// requests (100, 100, 30). A null page throws an HttpRequestException carrying
        /// HttpUtil.LastResponseErrorMessage, and that exception, like any other, is logged and
        /// rethrown.
        /// </summary>
        public async Task<IEnumerable<CategoryModel>> LoadCompleteCategoryList()
        {
            List<CategoryModel> allCategories = new();

            int take = 100;
            int pageNumber = 1;
            int returnedItems = 0;
            try
            {
                do
                {
                    var url = ServiceEndpointUrls.GetTalkingPointCategoryList.SetParam("per_page", take)
                                                                             .SetParam("page", pageNumber)
                                                                             .GetURL();

                    var list = await _httpRequester.GetAsync<List<CategoryModel>>(url);

                    if (list != null)
                    {
                        allCategories.AddRange(list);
                        returnedItems = list.Count;
                        pageNumber++;
                    }
                    else
                    {
                        throw new HttpRequestException(HttpUtil.LastResponseErrorMessage);
                    }
                }
                while (take == returnedItems);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                throw;
            }
            return allCategories;
        }

        #region Private Helper Methods

        /// <summary>
        /// Returns a new list that holds the same model instances, each changed in place. An
        /// exception stops the loop, so only the items handled before it are returned.
        /// </summary>
        private IEnumerable<TalkingPointModel> LoadCategoryList(IEnumerable<TalkingPointModel> srcTalkingPointList)
        {
            List<TalkingPointModel> list = new List<TalkingPointModel>();

            try
            {
                foreach (var item in srcTalkingPointList)
                {
                    list.Add(LoadCategoryList(item));
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return list;
        }

        /// <summary>
        /// Changes the passed model directly and returns that same reference.
        /// </summary>
        private TalkingPointModel LoadCategoryList(TalkingPointModel srcTalkingPoint)
        {
            srcTalkingPoint.categoryDisplay = GetCategoryList(srcTalkingPoint.talking_points_category);
            return srcTalkingPoint;
        }

        /// <summary>
        /// Reads the whole local category table on every call, so filling n talking points reads it
        /// n times. A null source list throws inside the try, and the result is an empty list.
        /// </summary>
        private List<CategoryModel> GetCategoryList(List<int> sourceList)
        {
            List<CategoryModel> list = new();
            try
            {
                var localList = GetTalkingPointCategoryList();
                list = localList.Where(f => sourceList.Contains(f.id)).ToList();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return list;
        }

        #endregion

    }
}
