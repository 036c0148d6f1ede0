/*
 * Loads the signed-in user's profile from the current-user endpoint and posts edited profile data
 * back to the update endpoint. Both methods log and swallow exceptions: a failed load returns an
 * empty MyAccountModel rather than null, and a failed update returns false.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.MyAccount;
using Jetty_Mobile.Models.Users;

namespace Jetty_Mobile.Services.MyAccount
{
    public class MyAccountService : BaseService, IMyAccountService
    {

        public async Task<MyAccountModel> GetMyAccountDetail(int myAccountID)
        {
            MyAccountModel retVal = new MyAccountModel();

            try
            {
                string url = ServiceEndpointUrls.GetCurrentUserInfo.GetURL(true);
                UserModel userModel = await _httpRequester.GetAsync<UserModel>(url);
                retVal = new MyAccountModel(userModel);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return retVal;
        }

        public async Task<bool> UpdateMyAccount(MyAccountModel myAccount)
        {
            bool success = false;
            UserModel baseUser = myAccount.BaseUser;

            try
            {
                // The user's id fills the unnamed URL parameter, and the whole BaseUser is posted
                // as the body. HttpUtil decides success from the response.
                string url = ServiceEndpointUrls.UpdateUser.SetNamelessParam(baseUser.id).GetURL(true);
                var result = await _httpRequester.PostAsync(url, baseUser);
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
