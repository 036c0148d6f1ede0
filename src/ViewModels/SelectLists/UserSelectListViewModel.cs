/*
 * Lists users a page at a time for a selection popup. Each fetch skips as many users as ItemList
 * already holds, asks for up to 100, and trims the search text. Paging stops when the service
 * returns null, when a page is short, or on an exception. DeleteItem removes nothing.
 */
using Autofac;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Services.Users;

namespace Jetty_Mobile.ViewModels.SelectLists
{
    public class UserSelectListViewModel : BaseSelectListPopupViewModel<UserModel>
    {
        IUserService _userService;
        public UserSelectListViewModel() : base()
		{
			_userService = App.Container.Resolve<IUserService>();
        }

        public UserSelectListViewModel(string popupTitle) : this()
        {
            PopupTitle = popupTitle;
        }

        public async override Task<bool> DeleteItem(UserModel deletedItem)
        {
            // Makes no service call and always reports success.
            await Task.Delay(1);
            return true;
        }
        
        protected async override Task<List<UserModel>> GetListItems()
        {
            List<UserModel> items = [];
            try
            {
                // Example: with 100 users already loaded, the next request skips 100.
                int skipCount = ItemList.Count;
                int takeCount = 100;
                string searchString = (SearchBarText ?? string.Empty).Trim();

                var result = await _userService.GetUserList(searchString, skipCount, takeCount);
                if (result == null)
                    LoadOnDemandIsEnabled = false;
                else
                {
                    // A page of 37 users (under 100) means no more remain, so load-on-demand is
                    // turned off.
                    if (result.Count() < takeCount)
                        LoadOnDemandIsEnabled = false;
                    items.AddRange(result);
                }
            }
            catch (Exception ex)
            {
                // Returns null instead of a partial list, and stops further loading.
                items = null;
                LoadOnDemandIsEnabled = false;
                ErrLog.Log(ex);
            }
            return items;
        }
    }
}
