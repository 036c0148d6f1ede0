/*
 * Drives a contacts list page. GetListItems loads the tag, subscription and group filter options
 * once. It then fetches a page of contacts matching SearchBarText and narrows that page by
 * whichever options are selected. AndFilters switches between chaining the three filters, where a
 * contact must pass every category that has selections, and merging each category's matches into a
 * union without duplicate ids. ShowFilters and AndFilters raise change notifications for their
 * derived, setter-less properties so bound views refresh.
 */
using Autofac;

using Jetty_Mobile.Models;
using Jetty_Mobile.Models.Contacts;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services.Contacts;

using System.Collections.ObjectModel;


namespace Jetty_Mobile.ViewModels.Contacts
{
    public class ContactListPageViewModel : BaseListPageViewModel<UserModel>
    {

        private IContactService _contactService;

        public ContactListPageViewModel()
        {
            _contactService = App.Container.Resolve<IContactService>();
        }

        #region Properties

        /// <summary>
        /// Separate from the base SearchBarText; only GetUsersListItems reads it, to search users
        /// who are not contacts.
        /// </summary>
        private string _usersSearchBarText = null;

        // Filtering Data Available
        public bool IsInitialized { get; set; } = false;

        // a SearchBox on the Contacts page.
        public string UsersSearchBarText
        {
            get => _usersSearchBarText;
            set => SetValue(ref _usersSearchBarText, value);
        }

        private bool _showFilters = false;
        public bool ShowFilters
        {
            get => _showFilters;
            set
            {
                // HideFilters, FilterIcon and FiltersTitle have no setters, so without these
                // notifications their bindings would keep the old values.
                SetValue(ref _showFilters, value);
                OnPropertyChanged(nameof(HideFilters));
                OnPropertyChanged(nameof(FilterIcon));
                OnPropertyChanged(nameof(FiltersTitle));
            }
        }

        public ImageSource FilterIcon
        {
            get
            {
                if (ShowFilters)
                {
                    return Helpers.Constants.AppImages.JettyUpArrow;
                }
                else
                {
                    return Helpers.Constants.AppImages.JettyDownArrow;
                }
            }
        }

        public string FiltersTitle
        {
            get
            {
                if (ShowFilters)
                {
                    return AppStrings.Title_HideFilters;
                }
                else
                {
                    return AppStrings.Title_ShowFilters;
                }
            }
        }

        #endregion

        #region Filter Properties


        public bool HideFilters { get { return !_showFilters; } }

        private ObservableCollection<ContactTagModel> _tags = new ObservableCollection<ContactTagModel>();

        // a Menu that slides open to reveal filter criteria. Tags - the available Tags (keywords) to filter by
        public ObservableCollection<ContactTagModel> Tags
        {
            get => _tags;
            set => SetValue(ref _tags, value);
        }

        /// <summary>
        /// Recounted by scanning Tags on every read; GetListItems uses the three counts to decide
        /// whether OR filtering applies.
        /// </summary>
        public int SelectedTagsCount
        {
            get
            {
                int cnt = 0;

                foreach (var tag in _tags)
                {
                    if (tag.IsSelected)
                    {
                        cnt++;
                    }
                }

                return cnt;
            }
        }

        

        private ObservableCollection<ContactSubscriptionModel> _subscriptions = new ObservableCollection<ContactSubscriptionModel>();

        public ObservableCollection<ContactSubscriptionModel> Subscriptions
        {
            get => _subscriptions;
            set => SetValue(ref _subscriptions, value);
        }

        public int SelectedSubscriptionsCount
        {
            get
            {
                int cnt = 0;

                foreach (var subscription in _subscriptions)
                {
                    if (subscription.IsSelected)
                    {
                        cnt++;
                    }
                }

                return cnt;
            }
        }

        private ObservableCollection<ContactGroupModel> _groups = new ObservableCollection<ContactGroupModel>();

        public ObservableCollection<ContactGroupModel> Groups
        {
            get => _groups;
            set => SetValue(ref _groups, value);
        }

        public int SelectedGroupsCount
        {
            get
            {
                int cnt = 0;

                foreach (var ContactGroup in _groups)
                {
                    if (ContactGroup.IsSelected)
                    {
                        cnt++;
                    }
                }

                return cnt;
            }
        }


        private bool _andFilters = false;

        public bool AndFilters
        {
            get => _andFilters;

            set
            {
                // Assigns the field directly and notifies only AndOrFilterText.
                _andFilters = value;
                OnPropertyChanged("AndOrFilterText");
            }
        }

        public string AndOrFilterText
        {
            get
            {
                if (_andFilters)
                {
                    return "Contact must include all Filters selected.";
                }
                else
                {
                    return "Contact can include any Filter selected.";
                }                
            }
        }

        #endregion

        #region Methods

        protected async override Task<IEnumerable<UserModel>> GetListItems(int skipCount, int takeCount)
        {
            if (IsInitialized == false)
            {
                // Get Available Filtering Data.
                var availableTags = await _contactService.GetTagList("", 0, 1000);
                Tags = new ObservableCollection<ContactTagModel>(availableTags);

                var availableSubscriptions = await _contactService.GetSubscriptionList("", 0, 1000);
                Subscriptions = new ObservableCollection<ContactSubscriptionModel>(availableSubscriptions);

                var availableGroups = await _contactService.GetGroupList("", 0, 1000);
                Groups = new ObservableCollection<ContactGroupModel>(availableGroups);

                IsInitialized = true;
            }

            // Filtering below applies only to this fetched page, so the returned count can be less
            // than takeCount even when more contacts exist.
            IEnumerable<UserModel> results = await _contactService.GetContactList(SearchBarText, skipCount, takeCount);
            
            // In AND mode a filter whose category has no selection returns its input unchanged.
            // Only categories with selections narrow the list, and with nothing selected the page
            // passes through as is.
            if (AndFilters == true)
            {
                results = FilterUsersByTags(results, true);
                results = FilterUsersBySubscriptions(results, true);
                results = FilterUsersByGroups(results, true);
            }
            else if (SelectedTagsCount > 0 || SelectedSubscriptionsCount > 0 || SelectedGroupsCount > 0)
            {
                // Apply OR filtering - contact should be included if it matches ANY of the selected filter
                List<UserModel> matching = new List<UserModel>();
                matching = MergeList(FilterUsersByTags(results, false), matching);
                matching = MergeList(FilterUsersBySubscriptions(results, false), matching);
                matching = MergeList(FilterUsersByGroups(results, false), matching);

                results = matching;
            }

            return results;
        }

        /// <summary>
        /// Appends each user whose id is not already in target, keeping first-seen order. It
        /// modifies and returns the same list, and each Find is a linear scan.
        /// </summary>
        private List<UserModel> MergeList(IEnumerable<UserModel> source, List<UserModel> target)
        {
            foreach (var user in source)
            {
                var foundUser = target.Find(x => x.id == user.id);

                if (foundUser == null)
                {
                    target.Add(user);
                }
            }

            return target;
        }

        /// <summary>
        /// Collects the selected tags first. With none selected, AND mode returns the input and OR
        /// mode returns an empty list so the union ignores this category. Otherwise it keeps users
        /// for whom UserModel.HasTags is true, in input order.
        /// </summary>
        public IEnumerable<UserModel> FilterUsersByTags(IEnumerable<UserModel> users, bool isAndMode)
        {
            ObservableCollection<ContactTagModel> filterTags = new ObservableCollection<ContactTagModel>();
            List<UserModel> retVal = new List<UserModel>();

            // Determine the Selected Tags
            foreach (var tag in Tags)
            {
                if (tag.IsSelected == true)
                {
                    filterTags.Add(tag);
                }
            }

            if (filterTags.Count == 0)
            {
                if (isAndMode == true)
                {
                    return users;
                }
                else
                {
                    // return blank list.
                    return retVal;
                }
            }

            foreach (var user in users)
            {
                if (user.HasTags(filterTags) == true)
                {
                    retVal.Add(user);
                }
            }

            return retVal;
        }
        /// <summary>
        /// Same scheme as FilterUsersByTags, using the selected Subscriptions and
        /// UserModel.HasSubscriptions.
        /// </summary>
        public IEnumerable<UserModel> FilterUsersBySubscriptions(IEnumerable<UserModel> users, bool isAndMode)
        {
            ObservableCollection<ContactSubscriptionModel> filterSubscriptions = new ObservableCollection<ContactSubscriptionModel>();
            List<UserModel> retVal = new List<UserModel>();

            // Determine the Selected Subscriptions
            foreach (var subscription in Subscriptions)
            {
                if (subscription.IsSelected == true)
                {
                    filterSubscriptions.Add(subscription);
                }
            }

            if (filterSubscriptions.Count == 0)
            {
                if (isAndMode == true)
                {
                    return users;
                }
                else
                {
                    // return blank list.
                    return retVal;
                }
            }

            foreach (var user in users)
            {
                if (user.HasSubscriptions(filterSubscriptions) == true)
                {
                    retVal.Add(user);
                }
            }

            return retVal;
        }
        /// <summary>
        /// Same scheme as FilterUsersByTags, using the selected Groups and UserModel.HasGroups.
        /// </summary>
        public IEnumerable<UserModel> FilterUsersByGroups(IEnumerable<UserModel> users, bool isAndMode)
        {
            ObservableCollection<ContactGroupModel> filterGroups = new ObservableCollection<ContactGroupModel>();
            List<UserModel> retVal = new List<UserModel>();

            // Determine the Selected Groups
            foreach (var ContactGroup in Groups)
            {
                if (ContactGroup.IsSelected == true)
                {
                    filterGroups.Add(ContactGroup);
                }
            }

            if (filterGroups.Count == 0)
            {
                if (isAndMode == true)
                {
                    return users;
                }
                else
                {
                    // return blank list.
                    return retVal;
                }
            }

            foreach (var user in users)
            {
                if (user.HasGroups(filterGroups) == true)
                {
                    retVal.Add(user);
                }
            }

            return retVal;
        }

        protected async Task<IEnumerable<UserModel>> GetUsersListItems(int skipCount, int takeCount)
        {
            // Queries users who are not contacts, filtered by UsersSearchBarText rather than
            // SearchBarText.
            return await _contactService.GetNonContactList(UsersSearchBarText, skipCount, takeCount);
        }

        public async override Task<bool> DeleteItem(UserModel deletedItem)
        {
            // Deletes the item passed in and returns the service's success flag.
            return await _contactService.DeleteContact(deletedItem);
        }

        #endregion Methods
    }
}
