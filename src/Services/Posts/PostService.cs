/*
 * Wraps the post endpoints and keeps local device tables of status definitions, external approvers
 * and post categories. The detail and list calls enrich each post by downloading the tags, the
 * categories and the full user list, then attaching the matching objects to non-persisted
 * properties. Each Download method replaces a local table's contents with fresh server data.
 * GetStatusDefinitionList, GetExternalApproverList and the non-refresh path of GetCategoryList
 * read only those tables, so they return whatever the last download stored. Network failures are
 * logged and turned into neutral results rather than thrown.
 */
using Autofac;
using Jetty_Mobile.DeviceDB.DBEntities;
using static Jetty_Mobile.DeviceDB.LocalTables;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.Posts;
using Jetty_Mobile.Models.Tags;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Services.Users;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.Posts
{
    public class PostService : BaseService, IPostService
    {
        public async Task<int> CreatePost(PostModel post)
        {
            // An id of 0 marks an unsaved post, and it is cleared to null before the post is sent.
            if (post.id == 0) 
                post.id = null;

            PostModel addResult = new PostModel();
            try
            {
                string url = ServiceEndpointUrls.CreatePost.GetURL();

                addResult = await _httpRequester.PostAsyncWithCustomContentResult<PostModel>(url, post);
                // A result of -1 means the response could not be converted from JSON, as reported
                // by HttpUtil.LastJsonConversionFailed. Otherwise a null result gives 0 and a
                // returned post gives its id.
                if (addResult == null && HttpUtil.LastJsonConversionFailed)
                    return -1;
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return (addResult == null ? 0 : addResult.id.Value);
        }

        public async Task<bool> DeletePost(PostModel post)
        {
            bool success = false;
            try
            {
                string url = ServiceEndpointUrls.DeletePost.SetNamelessParam(post.id).GetURL();
                var response = await _httpRequester.DeleteAsync(url);
                // Success is judged from the HTTP response by HttpUtil rather than from a response
                // body.
                success = HttpUtil.WasOperationSuccessful(response);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
            return success;
        }


        public async Task<PostModel> GetPostDetail(int postID)
        {
            PostModel post = new PostModel();
            try
            {
                string url = ServiceEndpointUrls.GetPostDetail.SetNamelessParam(postID).GetURL();
                post = await _httpRequester.GetAsync<PostModel>(url);

                //---------------------------------------------------------------------
                //WARNING
                //The post data does not include the TAG, AUTHOR or CATEGORY details
                //which are required to display some of the display attributes.
                //
                //Therefore, these lists are fetched separately and the needed values
                //are looked up and stored in additional (non-persisted) model properties.
                
                url = ServiceEndpointUrls.GetTagList.SetParam("per_page", 100).GetURL();
                // Only one page of up to 100 tags is requested, so a post tag outside that page is
                // missing from fullTagList.
                List<TagModel> tagList = await _httpRequester.GetAsync<List<TagModel>>(url);

                // IUserService is resolved from the app's Autofac container at call time, and its
                // full user list supplies the author lookup.
                IUserService userService = App.Container.Resolve<IUserService>();
                IEnumerable<UserModel> userList = await userService.GetFullUserList();
                string catUrl = ServiceEndpointUrls.GetPostCategoryList.GetURL();
                List<CategoryModel> catList = await _httpRequester.GetAsync<List<CategoryModel>>(catUrl);
                // Each lookup keeps only the entries whose ids appear on the post, and fullAuthor
                // is null when no user has the post's author id.
                post.fullTagList = tagList.Where(t => post.tags.Contains(t.id)).ToList();
                post.fullAuthor = userList.Where(u => u.id == post.author).FirstOrDefault();
                post.fullCategoryList = catList.Where(f => post.categories.Contains(f.id)).ToList();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
            return post;
        }

        public async Task<IEnumerable<PostModel>> GetPostList(string searchValue, int skip, int take)
        {
            List<PostModel> list = new List<PostModel>();
            // One-based page from integer division: skip 0 with take 10 gives page 1, and skip 30
            // with take 10 gives page 4. Take must be nonzero.
            int pageNumber = (skip / take) + 1;
            
            try
            {
                string url = ServiceEndpointUrls.GetPostList
                    .SetParam("per_page", take)
                    .SetParam("page", pageNumber)
                    .SetNotEmptyParam("search", searchValue)
                    .GetURL();
                
                List<PostModel> initialList = await _httpRequester.GetAsync<List<PostModel>>(url);


                //---------------------------------------------------------------------
                //WARNING
                //The post data does not include the TAG, AUTHOR or CATEGORY details
                //which are required to display some of the display attributes.
                //
                //Therefore, these lists are fetched separately and the needed values
                //are looked up and stored in additional (non-persisted) model properties.

                url = ServiceEndpointUrls.GetTagList.SetParam("per_page", 100).GetURL();
                // The tag, user and category lists are downloaded once per page and shared by
                // every post in it, rather than fetched once per post.
                List<TagModel> tagList = await _httpRequester.GetAsync<List<TagModel>>(url);

                IUserService userService = App.Container.Resolve<IUserService>();
                IEnumerable<UserModel> userList = await userService.GetFullUserList();
                string catUrl = ServiceEndpointUrls.GetPostCategoryList.GetURL();
                List<CategoryModel> catList = await _httpRequester.GetAsync<List<CategoryModel>>(catUrl);

                // Posts keep the order the service returned them in, and each receives the same
                // kind of lookups as GetPostDetail.
                foreach (PostModel item in initialList)
                {
                    item.fullTagList = tagList.Where(t => item.tags.Contains(t.id)).ToList();
                    item.fullAuthor = userList.Where(u => u.id == item.author).FirstOrDefault();
                    item.fullCategoryList = catList.Where(f => item.categories.Contains(f.id)).ToList();
                    list.Add(item);
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
            return list;
        }

        public async Task<bool> UpdatePost(PostModel post)
        {
            bool success = false;
            try
            {
                string url = ServiceEndpointUrls.UpdatePost.SetNamelessParam(post.id).GetURL();
                HttpResponseMessage result = await _httpRequester.PostAsync(url, post);
                success = HttpUtil.WasOperationSuccessful(result);

            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                success = false;
            }

            return success;
        }

        public StatusDetails GetStatusDefinition(string statusSlug)
        {
            // Matches the slug with case-sensitive ordinal string Equals against the locally
            // cached statuses, and returns null when none match.
            return GetStatusDefinitionList()
                .Where(s => s.slug.Equals(statusSlug))
                .FirstOrDefault();
        }

        /// <summary>
        /// Reads only the local Statuses table and wraps each row in StatusDetails, making no
        /// network call.
        /// </summary>
        public IEnumerable<StatusDetails> GetStatusDefinitionList()
        {
            List<StatusDetails> retList = new List<StatusDetails>();
            IEnumerable<Status> statusList = Statuses.GetList("");
            foreach (Status status in statusList)
            {
                retList.Add(new StatusDetails(status));
            }
            return retList;
        }

        public async Task<StatusDefinition> DownloadStatusDefinitions()
        {
            StatusDefinition statusData = null;
            try
            {
                string url = ServiceEndpointUrls.GetStatusList.GetURL();
                statusData = await _httpRequester.GetAsync<StatusDefinition>(url);
                // The table is cleared and refilled only when a download returns data, so a failed
                // request leaves the earlier cache in place.
                if (statusData != null)
                {
                    Statuses.ClearTableContents();
                    Statuses.SaveDownloadedItems(statusData);
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, true);
            }
            return statusData;
        }


        public ApproverModel GetExternalApprover(int approverID)
        {
            // Returns null when no cached approver has the given id.
            return GetExternalApproverList()
                .Where(s => s.id == approverID)
                .FirstOrDefault();
        }

        /// <summary>
        /// Reads only the local ExternalApprovers table, which DownloadExternalApprovers fills.
        /// </summary>
        public IEnumerable<ApproverModel> GetExternalApproverList()
        {
            List<ApproverModel> retList = new List<ApproverModel>();
            IEnumerable<ExternalApprover> approverList = ExternalApprovers.GetList("");
            foreach (ExternalApprover rec in approverList)
            {
                retList.Add(new ApproverModel(rec));
            }
            return retList;
        }

        public async Task<IEnumerable<ApproverModel>> DownloadExternalApprovers()
        {
            List<ApproverModel> approverList = new List<ApproverModel>();
            try
            {
                string url = ServiceEndpointUrls.GetExternalApproverList.GetURL();
                approverList = await _httpRequester.GetAsync<List<ApproverModel>>(url);
                // As with statuses, a null download leaves the existing approver table untouched.
                if (approverList != null)
                {
                    ExternalApprovers.ClearTableContents();
                    ExternalApprovers.SaveDownloadedItems(approverList);
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, true);
            }
            // May be null when the service returned no list.
            return approverList;
        }

        public async Task<IEnumerable<CategoryModel>> GetCategoryList(bool refresh = false)
        {
            IEnumerable<CategoryModel> list = new List<CategoryModel>();
            try
            {
                // With refresh, the categories are downloaded and the cache is rewritten, and the
                // downloaded list is returned without the ToFlatList step. Without refresh, only
                // the cached table is read.
                if (refresh)
                {
                    list = await DownloadPostCategoryList();
                }
                else
                {
                    IEnumerable<PostCategory> cachedCategories = PostCategories.GetList("CategoryName");
                    //---------------------------------------------------------------------
                    //WARNING
                    //The category data must be hierarchically flattened for display.
                    list = CategoryModel.ToFlatList(cachedCategories);
                }
            }
            catch (Exception ex)
            {
                // After an exception the empty list created at the start is returned.
                ErrLog.Log(ex);
            }
            return list;
        }

        /// <summary>
        /// Caution: The list must be hierarchically flattened for display!
        /// </summary>
        public async Task<IEnumerable<CategoryModel>> DownloadPostCategoryList()
        {
            List<CategoryModel> list = new List<CategoryModel>();
            try
            {
                string url = ServiceEndpointUrls.GetPostCategoryList.GetURL();
                list = await _httpRequester.GetAsync<List<CategoryModel>>(url);
                if (list != null)
                {
                    // Clearing before saving means the table holds exactly the latest download,
                    // but only when that download returned a list.
                    PostCategories.ClearTableContents();
                    PostCategories.SaveDownloadedItems(list);
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex, true);
            }
            // May be null when the service returned no list, and GetCategoryList(true) passes that
            // value on to its caller.
            return list;
        }

    }
}
