/*
 * Asynchronous operations over contacts, tags, subscriptions and groups, with contacts carried as
 * UserModel. Create methods yield an int, and delete and update methods a bool. Groups have only
 * create, delete and list, with no update or detail query. Every list query takes a search value
 * plus skip and take counts, and GetNonContactList has the same shape as GetContactList. Detail
 * queries take a single integer ID for a contact, tag or subscription.
 */
using Jetty_Mobile.Models.Contacts;
using Jetty_Mobile.Models.Users;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.Contacts;

public interface IContactService
{
    Task<int> CreateContact(UserModel contact);

    Task<int> CreateContactTag(ContactTagModel tag);

    Task<int> CreateContactSubscription(ContactSubscriptionModel subscription);

    Task<int> CreateContactGroup(ContactGroupModel group);

    Task<bool> DeleteContact(UserModel contact);

    Task<bool> DeleteContactTag(ContactTagModel tag);

    Task<bool> DeleteContactSubscription(ContactSubscriptionModel subscription);

    Task<bool> DeleteContactGroup(ContactGroupModel group);

    Task<UserModel> GetContactDetail(int contactID);

    Task<ContactTagModel> GetTagDetail(int tagID);

    Task<ContactSubscriptionModel> GetSubscriptionDetail(int subscriptionID);

    Task<IEnumerable<UserModel>> GetContactList(
        string searchValue,
        int skip,
        int take);

    Task<IEnumerable<UserModel>> GetNonContactList(string searchValue,
        int skip,
        int take);

    Task<IEnumerable<ContactTagModel>> GetTagList(
        string searchValue,
        int skip,
        int take);

    Task<IEnumerable<ContactSubscriptionModel>> GetSubscriptionList(
        string searchValue,
        int skip,
        int take);

    Task<IEnumerable<ContactGroupModel>> GetGroupList(
        string searchValue,
        int skip,
        int take);

    Task<bool> UpdateContact(UserModel contact);

    Task<bool> UpdateContactTag(ContactTagModel tag);

    Task<bool> UpdateContactSubscription(ContactSubscriptionModel subscription);
}
