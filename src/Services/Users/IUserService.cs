/*
 * Declares internal, asynchronous user operations: create, lookup by id or of the current user,
 * paged search, full list, and update.
 */
using Jetty_Mobile.Models.Users;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.Users;

internal interface IUserService
{
    Task<int> CreateUser(UserModel contact);
    Task<UserModel> GetUserDetail(int userID);
    Task<UserModel> GetCurrentUserDetail();
    Task<IEnumerable<UserModel>> GetUserList(string searchValue, int skip, int take);
    /// <summary>
    /// Takes no search, skip or take arguments, unlike GetUserList.
    /// </summary>
    Task<IEnumerable<UserModel>> GetFullUserList();
    Task<bool> UpdateUser(UserModel user);
}
