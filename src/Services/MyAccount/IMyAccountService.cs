/*
 * Loads an account's details by ID and saves changes, returning success as a bool.
 */
using Jetty_Mobile.Models.MyAccount;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.MyAccount;

public interface IMyAccountService
{
    Task<MyAccountModel> GetMyAccountDetail(
        int myAccountID);

    Task<bool> UpdateMyAccount(
        MyAccountModel myAccount);
}
