/*
 * Gives the app its contact, tag, subscription and group data. Each request's URL is built from
 * ServiceEndpointUrls with the chained SetParam, SetNotEmptyParam, SetNamelessParam and GetURL
 * helpers, then passed to the _httpRequester inherited from BaseService. Contact lists are paged
 * by the server, while tag, subscription and group lists fetch one page of up to 100 items and are
 * sliced locally. Request failures are logged through ErrLog and turned into a fallback value
 * instead of an exception. The create methods return -1, and the delete methods and the tag and
 * subscription updates return false, each after a fixed Task.Delay.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Contacts;
using Jetty_Mobile.Models.Users;
using System.Diagnostics;

namespace Jetty_Mobile.Services.Contacts
{
    /// <summary>
    /// Each networked method catches every exception inside its own try block, so callers get an
    /// empty model, an empty list or false rather than a thrown error, except for anything that
    /// fails before the try.
    /// </summary>
    public class ContactService : BaseService, IContactService
    {
        public ContactService()
        {
        }

        #region ADD METHODS

        public async Task<int> CreateContact(UserModel contact)
        {
            int newID = -1;

            await Task.Delay(100);

            return newID;
        }

        public async Task<int> CreateContactTag(ContactTagModel tag)
        {
            int newID = -1;

            await Task.Delay(100);

            return newID;
        }

        public async Task<int> CreateContactSubscription(ContactSubscriptionModel subscription)
        {
            int newID = -1;

            await Task.Delay(100);

            return newID;
        }

        public async Task<int> CreateContactGroup(ContactGroupModel group)
        {
            int newID = -1;

            await Task.Delay(100);

            return newID;
        }

        #endregion

        #region DELETE METHODS

        public async Task<bool> DeleteContact(UserModel contact)
        {
            bool success = false;

            await Task.Delay(2000);

            return success;
        }

        public async Task<bool> DeleteContactTag(ContactTagModel tag)
        {
            bool success = false;

            await Task.Delay(2000);

            return success;
        }

        public async Task<bool> DeleteContactSubscription(ContactSubscriptionModel subscription)
        {
            bool success = false;

            await Task.Delay(2000);

            return success;
        }

        public async Task<bool> DeleteContactGroup(ContactGroupModel group)
        {
            bool success = false;

            await Task.Delay(2000);

            return success;
        }

        #endregion

        #region GET / GET DETAIL METHODS

        public async Task<UserModel> GetContactDetail(int contactID)
        {
            // The new model is returned only when building the URL or the request throws; any
            // value the requester returns, null included, replaces it.
            var retVal = new UserModel();

            try
            {
                var url = ServiceEndpointUrls.GetUserDetail.SetNamelessParam(contactID).GetURL();
                retVal = await _httpRequester.GetAsync<UserModel>(url);
            }
            catch (Exception e)
            {
                ErrLog.Log(e);
            }

            return retVal;
        }

        public async Task<ContactTagModel> GetTagDetail(int tagID)
        {
            var retVal = new ContactTagModel();

            try
            {
                // Uses the GetContactTags endpoint, the same one GetTagList queries, with the tag
                // ID added through SetNamelessParam.
                var url = ServiceEndpointUrls.GetContactTags.SetNamelessParam(tagID).GetURL();
                retVal = await _httpRequester.GetAsync<ContactTagModel>(url);
            }
            catch (Exception e)
            {
                ErrLog.Log(e);
            }

            return retVal;
        }

        public async Task<ContactSubscriptionModel> GetSubscriptionDetail(int subscriptionID)
        {
            var retVal = new ContactSubscriptionModel();

            try
            {
                var url = ServiceEndpointUrls.GetContactSubscriptions.SetNamelessParam(subscriptionID).GetURL();
                retVal = await _httpRequester.GetAsync<ContactSubscriptionModel>(url);
            }
            catch (Exception e)
            {
                ErrLog.Log(e);
            }

            return retVal;
        }

        public async Task<IEnumerable<UserModel>> GetContactList(string searchValue, int skip, int take)
        {
            List<UserModel> retList = new List<UserModel>();

            // Converts the offset into a one-based page number for the server: skip 40 with take
            // 20 gives page 3, and skip 25 with take 10 also gives page 3 because the division
            // truncates. take must be nonzero, since this division runs before the try and a zero
            // would throw to the caller.
            int pageNumber = (skip / take) + 1;

            try
            {
                var url = ServiceEndpointUrls.GetContactList
                                .SetParam("per_page", take)
                                .SetParam("page", pageNumber)
                                .SetNotEmptyParam("search", searchValue)
                                .GetURL();
                retList = await _httpRequester.GetAsync<List<UserModel>>(url);
            }
            catch (Exception e)
            {
                ErrLog.Log(e);
            }

            return retList;
        }

        public async Task<IEnumerable<UserModel>> GetNonContactList(string searchValue, int skip, int take)
        {
            List<UserModel> retList = new List<UserModel>();

            // Same one-based page arithmetic as GetContactList, so take must be nonzero here too.
            int pageNumber = (skip / take) + 1;

            try
            {
                // Queries the same endpoint as GetContactList but adds a roles filter listing four
                // UserRole values joined by commas as their enum names print, giving
                // poweruser,network_admin,site_admin,guest.
                var url = ServiceEndpointUrls.GetContactList
                                .SetParam("roles", $"{Helpers.Enums.UserRole.poweruser},{Helpers.Enums.UserRole.network_admin},{Helpers.Enums.UserRole.site_admin},{Helpers.Enums.UserRole.guest}")
                                .SetParam("per_page", take)
                                .SetParam("page", pageNumber)
                                .SetNotEmptyParam("search", searchValue)
                                .GetURL();
                retList = await _httpRequester.GetAsync<List<UserModel>>(url);
            }
            catch (Exception e)
            {
                ErrLog.Log(e);
            }

            return retList;
        }

        public async Task<IEnumerable<ContactTagModel>> GetTagList(string searchValue, int skip, int take)
        {
            List<ContactTagModel> list = new List<ContactTagModel>();

            try
            {
                // The server is asked for a single page of 100 tags and the skip and take window
                // is cut from that page locally: skip 20 with take 10 yields items 21 to 30, and a
                // skip of 100 or more yields an empty list.
                var url = ServiceEndpointUrls.GetContactTags
                                .SetNotEmptyParam("search", searchValue)
                                .SetParam("per_page", 100)
                                .GetURL();
                var fullList = await _httpRequester.GetAsync<List<ContactTagModel>>(url);
                // Skip and Take stop at the list's end, so a short page just returns fewer items;
                // a null list makes Skip throw, which the catch logs, leaving the empty list as
                // the result.
                list = fullList.Skip(skip).Take(take).ToList();
            }
            catch (Exception e)
            {
                ErrLog.Log(e);
            }

            return list;
        }

        public async Task<IEnumerable<ContactSubscriptionModel>> GetSubscriptionList(string searchValue, int skip, int take)
        {
            List<ContactSubscriptionModel> list = new List<ContactSubscriptionModel>();

            try
            {
                // Same local paging as GetTagList: one server page of 100 subscriptions, sliced by
                // skip and take.
                var url = ServiceEndpointUrls.GetContactSubscriptions
                                .SetNotEmptyParam("search", searchValue)
                                .SetParam("per_page", 100)
                                .GetURL();
                var fullList = await _httpRequester.GetAsync<List<ContactSubscriptionModel>>(url);
                list = fullList.Skip(skip).Take(take).ToList();
            }
            catch (Exception e)
            {
                ErrLog.Log(e);
            }

            return list;
        }

        public async Task<IEnumerable<ContactGroupModel>> GetGroupList(string searchValue, int skip, int take)
        {
            List<ContactGroupModel> list = new List<ContactGroupModel>();

            try
            {
                // Same local paging as GetTagList, applied to groups.
                var url = ServiceEndpointUrls.GetContactGroups
                                .SetNotEmptyParam("search", searchValue)
                                .SetParam("per_page", 100)
                                .GetURL();
                var fullList = await _httpRequester.GetAsync<List<ContactGroupModel>>(url);
                list = fullList.Skip(skip).Take(take).ToList();
            }
            catch (Exception e)
            {
                // Unlike the other methods here, passes ErrLog the source file name from the
                // current stack frame, this method's name and a true flag along with the
                // exception.
                ErrLog.Log(e, new StackTrace(true).GetFrame(0).GetFileName(), nameof(GetGroupList), true);
            }

            return list;
        }

        #endregion

        #region UPDATE METHODS

        public async Task<bool> UpdateContact(UserModel contact)
        {
            bool success = false;

            try
            {
                // contact.id selects the record in the URL while the whole model is posted as the
                // JSON body; a null contact throws here and the catch returns false.
                var url = ServiceEndpointUrls.UpdateUser.SetNamelessParam(contact.id).GetURL();
                var result = await _httpRequester.PostAsync(url, contact);
                // Success is judged by HttpUtil.WasOperationSuccessful on the response alone,
                // without reading the response body.
                success = HttpUtil.WasOperationSuccessful(result);
            }
            catch (Exception e)
            {
                ErrLog.Log(e);
                success = false;
            }

            return success;
        }

        public async Task<bool> UpdateContactTag(ContactTagModel tag)
        {
            bool success = false;

            await Task.Delay(100);

            return success;
        }

        public async Task<bool> UpdateContactSubscription(ContactSubscriptionModel subscription)
        {
            bool success = false;

            await Task.Delay(100);

            return success;
        }

        #endregion

    }
}
