/*
 * Backs the news feed page: it reads the feed settings, then pages feed items from the news feed
 * service into ItemList. LoadSettings should run first, since GetListItems passes
 * FeedSettings.Profiles. A null ItemList means nothing has loaded yet, while an empty one means a
 * load returned no items. The empty/loaded flags rely on that difference. LoadItemList either
 * replaces the list or appends the next page. It enables load-on-demand only while full pages keep
 * coming.
 */
using Autofac;
using CommunityToolkit.Maui.Markup;
using Jetty_Mobile.DeviceDB.DBAdmin.Entities;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Models.NewsFeed;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services.NewsFeed;
using Jetty_Mobile.Services.Users;
using System.Collections.ObjectModel;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.ViewModels.NewsFeed
{
    public class NewsFeedPageViewModel : BaseViewModel
    {
        private INewsFeedService _newsFeedService;
        /// <summary>
        /// The empty-state message shows only after a load has produced a list with no items, not
        /// before the first load.
        /// </summary>
        public bool ShowNoItems { get => ListIsEmpty && ListLoaded; }
        public bool ListLoaded { get => ItemList != null; }
        public bool ListIsEmpty { get => ItemList == null || ItemList.Count == 0; }
        public bool ListHasItems { get => !ListIsEmpty; }

        protected bool _listIsLoading = false;
        public MediaMonitorSettingsModel _feedSettings = new MediaMonitorSettingsModel();
        private bool _loadOnDemandIsActive = false;
        private bool _loadOnDemandIsEnabled = false;
        private ObservableCollection<NewsFeedModel> _itemList = null;
        private ObservableCollection<FilterDescriptorBase> _listFilterDescriptors = new ObservableCollection<FilterDescriptorBase>();
        private ListViewDelegateFilterDescriptor _listFilterDescriptor = new ListViewDelegateFilterDescriptor();
        private string _premiumMessage = "";

        public NewsFeedPageViewModel()
        {
            _newsFeedService = App.Container.Resolve<INewsFeedService>();
        }
        public MediaMonitorSettingsModel FeedSettings
        {
            get => _feedSettings;
            set => SetValue(ref _feedSettings, value);
        }
        public bool LoadOnDemandIsActive
        {
            get => _loadOnDemandIsActive;
            set => SetValue(ref _loadOnDemandIsActive, value);
        }
        public bool LoadOnDemandIsEnabled
        {
            get => _loadOnDemandIsEnabled;
            set => SetValue(ref _loadOnDemandIsEnabled, value);
        }
        public ObservableCollection<NewsFeedModel> ItemList
        {
            get => _itemList;
            set
            {
                SetValue(ref _itemList, value);
                OnPropertyChanged(nameof(ListIsEmpty));
                OnPropertyChanged(nameof(ListHasItems));
                OnPropertyChanged(nameof(ListLoaded));
                OnPropertyChanged(nameof(ShowNoItems));
                ItemListDerivedPropertyChanged();
            }
        }
        /// <summary>
        /// Runs after every ItemList assignment. Subclasses override it to raise notices for their
        /// own properties that depend on the list.
        /// </summary>
        protected virtual void ItemListDerivedPropertyChanged()
        {
            //Used for derived classes to know when the ItemList changed
        }
        public ObservableCollection<FilterDescriptorBase> ListFilterDescriptors
        {
            get => _listFilterDescriptors;
            set => SetValue(ref _listFilterDescriptors, value);
        }
        public ListViewDelegateFilterDescriptor ListFilterDescriptor
        {
            get => _listFilterDescriptor;
            set => SetValue(ref _listFilterDescriptor, value);
        }
        public string PremiumMessage
        {
            get => _premiumMessage;
            set => SetValue(ref _premiumMessage, value);
        }

        public async Task LoadSettings()
        {
            FeedSettings = await _newsFeedService.GetMediaMonitorSettings();
            if (!FeedSettings.IsEnabled)
            {
                // Set only when the feature is disabled. A later call with the feature enabled
                // does not clear an earlier message.
                PremiumMessage = "Newsfeeds (Media Monitoring) is a Premium Feature. Please contact Jetty Support for more information or to have Media Monitoring enabled for your account.";
            }
        }

        protected async Task<IEnumerable<NewsFeedModel>> GetListItems(int skipCount, int takeCount)
        {
            return await _newsFeedService.GetNewsFeedList(skipCount, takeCount, FeedSettings.Profiles);
        }

        public virtual async Task<bool> LoadItemList(bool resetList = true)
        {
            bool success = true;

            // Prevents overlapping loads. A call made while a load is running does nothing and
            // returns true.
            if (!_listIsLoading)
            {
                _listIsLoading = true;
                // Marks the load-on-demand indicator active only for append loads, and turns off
                // further requests until this page arrives.
                LoadOnDemandIsActive = !resetList;
                LoadOnDemandIsEnabled = false;
                try
                {
                    // An append load skips the items already in the list. If ItemList is still
                    // null, reading Count throws, and the catch returns false.
                    int skipCount = resetList ? 0 : ItemList.Count;
                    int takeCount = 50;   //Initial load and LOD each load 50 (the Notified API pages by a fixed pageSize)
                    var results = await GetListItems(skipCount, takeCount);
                    if (results == null)
                    {
                        LoadOnDemandIsEnabled = false;
                    }
                    else
                    {
                        // A full page means more items may exist. For example, 50 results keep
                        // load-on-demand on, while 37 turn it off.
                        LoadOnDemandIsEnabled = (results.Count() == takeCount);
                        if (resetList)
                        {
                            ItemList = new ObservableCollection<NewsFeedModel>(results);
                        }
                        else
                        {
                            // Appending keeps the same collection instance, so the ItemList setter
                            // does not run. That is why the change notices are raised by hand
                            // here.
                            ItemList.AppendItems(results);
                            OnPropertyChanged(nameof(ItemList));
                            OnPropertyChanged(nameof(ListHasItems));
                            OnPropertyChanged(nameof(ListIsEmpty));
                        }
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    LoadOnDemandIsEnabled = false;
                    ErrLog.Log(ex);
                }
                // The flags are cleared after the try/catch, so a failed load still allows the
                // next one.
                LoadOnDemandIsActive = false;
                _listIsLoading = false;
            }
            return success;
        }

        public void ResetListFilter()
        {
            // Leaves exactly one filter in place: the shared delegate descriptor.
            ListFilterDescriptors.Clear();
            ListFilterDescriptors.Add(ListFilterDescriptor);
            OnPropertyChanged(nameof(ListFilterDescriptors));
        }
    }
}
