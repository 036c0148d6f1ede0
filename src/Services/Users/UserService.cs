/*
 * Wraps the user endpoints. Each request method builds a URL from a ServiceEndpointUrls entry with
 * the parameter helpers and calls the _httpRequester inherited from BaseService. Any exception is
 * caught and sent to ErrLog, so callers get a fallback value instead of an exception: a default
 * UserModel, the list gathered so far, or false from UpdateUser.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Users;

namespace Jetty_Mobile.Services.Users
{
    public class UserService : BaseService, IUserService
    {
        public async Task<int> CreateUser(UserModel contact)
        {
            int newID = -1;
            await Task.Delay(100);
            return newID;
        }

        public async Task<UserModel> GetUserDetail(int userID)
        {
            // Default-constructed model is what the caller gets if building the URL or the request
            // throws.
            UserModel retVal = new UserModel();

            try
            {
                string url = ServiceEndpointUrls.GetUserDetail
                    .SetNamelessParam(userID)
                    .GetURL(true);

                retVal = await _httpRequester.GetAsync<UserModel>(url);
            }
            catch (Exception ex)
            {
                // Log to the analytics pipeline
                ErrLog.Log(ex);
            }

            return retVal;
        }

        public async Task<UserModel> GetCurrentUserDetail()
        {
            // Same fallback as GetUserDetail; the endpoint takes no id, so the server picks the
            // user from the request.
            UserModel retVal = new UserModel();

            try
            {
                string url = ServiceEndpointUrls.GetCurrentUserInfo
                    .GetURL(true);

                retVal = await _httpRequester.GetAsync<UserModel>(url);
            }
            catch (Exception ex)
            {
                // Log to the analytics pipeline
                ErrLog.Log(ex);
            }

            return retVal;
        }

        public async Task<IEnumerable<UserModel>> GetUserList(string searchValue, int skip, int take)
        {
            List<UserModel> retList = new List<UserModel>();

            // Converts an offset into the server's 1-based page number with integer division: skip
            // 40, take 20 gives page 3, and skip 30, take 20 gives page 2, the page containing
            // that offset. take 0 throws DivideByZeroException here, outside the try, so it
            // reaches the caller.
            int pageNumber = (skip / take) + 1;

            try
            {
                string url = ServiceEndpointUrls.GetUserList
                    .SetParam("per_page", take)
                    .SetParam("page", pageNumber)
                    .SetNotEmptyParam("search", searchValue)
                    .GetURL(true);

                retList = await _httpRequester.GetAsync<List<UserModel>>(url);
            }
            catch (Exception ex)
            {
                // Log to the analytics pipeline
                ErrLog.Log(ex);
            }
            return retList;
        }

        /// <summary>
        /// Gets the Full User List.
        /// </summary>
        /// <returns>Entire list of users</returns>
        /// <remarks>
        /// Requests the users page by page until a page returns fewer items than the requested take count.
        /// </remarks>
        public async Task<IEnumerable<UserModel>> GetFullUserList()
        {
            List<UserModel> list = new List<UserModel>();

            int pageNumber = 1;
            int take = 100;
            // Seeding returned with take guarantees the loop runs at least once.
            int returned = take;

            try
            {
                // Stops after the first page shorter than 100. For 250 users the pages return 100,
                // 100 and 50, so three requests. When the total is an exact multiple of 100, one
                // extra request returning an empty page ends the loop.
                while (returned == take)
                {
                    string url = ServiceEndpointUrls.GetUserList
                        .SetParam("per_page", take)
                        .SetParam("page", pageNumber)
                        .GetURL(true);

                    List<UserModel> resultList = await _httpRequester.GetAsync<List<UserModel>>(url);

                    // If a later page throws, the pages already added stay in list, so the caller
                    // receives a partial list.
                    list.AddRange(resultList);

                    returned = resultList.Count;
                    pageNumber++;
                }
            }
            catch (Exception ex)
            {
                // Log to the analytics pipeline
                ErrLog.Log(ex);
            }

            return list;
        }

        public async Task<bool> UpdateUser(UserModel user)
        {
            bool success = false;
            try
            {
                string url = ServiceEndpointUrls.UpdateUser
                    .SetNamelessParam(user.id)
                    .GetURL(true);

                HttpResponseMessage result = await _httpRequester.PostAsync(url, user);
                // Success is judged from the response by HttpUtil; a thrown exception also yields
                // false.
                success = HttpUtil.WasOperationSuccessful(result);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                success = false;
            }

            return success;
        }
    }
}
