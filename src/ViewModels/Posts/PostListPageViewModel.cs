/*
 * Serves the posts list page: it pages posts from the post service using the search bar text and
 * deletes the item passed in. It also exposes the logged-in user's account and the post service's
 * default external approver list. Both services come from the Autofac container in the
 * constructor.
 */
using CommunityToolkit.Mvvm.Messaging;

using Autofac;


using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.MyAccount;
using Jetty_Mobile.Models.Posts;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Services.Posts;
using Jetty_Mobile.Services.MyAccount;
using Jetty_Mobile.Helpers.Settings;


namespace Jetty_Mobile.ViewModels.Posts
{
    public class PostListPageViewModel : BaseListPageViewModel<PostModel>
    {
        #region Private Properties

        private IPostService _postService;
        private IMyAccountService _myAccountService;


        #endregion

        #region Public Properties

        #endregion

        #region Public Commands
        #endregion

        #region Constructors
        public PostListPageViewModel() : base()
        {
            _postService = App.Container.Resolve<IPostService>();
            _myAccountService = App.Container.Resolve<IMyAccountService>();
        }
 
        #endregion


        #region Public Methods

        /// <summary>
        /// Falls back to a new empty MyAccountModel when the service returns null or throws, so
        /// callers never receive null. Exceptions are logged.
        /// </summary>
        public async Task<MyAccountModel> GetLoggedInUser()
        {
            MyAccountModel account = new MyAccountModel();

            try
            {
                // The user id is read from AppSettings each time this method is called.
                MyAccountModel? results = await _myAccountService.GetMyAccountDetail(AppSettings.UserID);

                if (results != null)
                {
                    account = results;
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return account;
        }

        public IEnumerable<ApproverModel> GetDefaultApprovers()
        {
            return _postService.GetExternalApproverList();
        }
        #endregion

        #region Protected Methods

        protected async override Task<IEnumerable<PostModel>> GetListItems(int skipCount, int takeCount)
        {
            return await _postService.GetPostList(SearchBarText, skipCount, takeCount);
        }
        #endregion

        #region Public Overrides
        public override async Task<bool> DeleteItem(PostModel deletedItem)
        {
            // Unlike the plans list, this deletes the item passed in rather than SelectedItem.
            return await _postService.DeletePost(deletedItem);
        }

        #endregion
    }
}
