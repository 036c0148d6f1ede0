/*
 * Backs a popup that lists talking point categories from the service, sorted by sortIndex and
 * narrowed by the search text, with an Add button that can be hidden. Each refresh replaces
 * CategoryList with a new collection instead of editing the existing one. DownloadList awaits the
 * service download and then rebinds the list. SaveNewCategory creates a category, rebinds the list
 * on success, and returns a status string or the exception message.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Autofac;

using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Services.TalkingPoints;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Resources.Localization;

namespace Jetty_Mobile.ViewModels.TalkingPoints
{
    public class TalkingPointCategorySelectionPopupViewModel : BaseViewModel
    {
        private ITalkingPointService _talkingPointService;

        //Allow the Add button to be hidden
        private bool _showAddButton = true;
        public bool ShowAddButton { get { return _showAddButton; } set { SetValue(ref _showAddButton, value); } }

        private string _searchBarText = null;
        public string SearchBarText { get => _searchBarText; set => SetValue(ref _searchBarText, value); }

        private ObservableCollection<CategoryModel> _categoryList = new ObservableCollection<CategoryModel>();
        public ObservableCollection<CategoryModel> CategoryList { get => _categoryList; set => SetValue(ref _categoryList, value); }

        /// <summary>
        /// Never null after construction, because a null argument is replaced with an empty list.
        /// </summary>
        public List<int> excludeList { get; set; }

        /// <summary>
        /// True both when the list is null and when it has no entries.
        /// </summary>
        public bool ListIsEmpty { get => CategoryList == null || CategoryList.Count == 0; }

        private bool _isListRefreshing = false;
        public bool IsListRefreshing { get => _isListRefreshing; set => SetValue(ref _isListRefreshing, value); }

        private bool _loadOnDemandIsEnabled = false;
        public bool LoadOnDemandIsEnabled { get => _loadOnDemandIsEnabled; set => SetValue(ref _loadOnDemandIsEnabled, value); }


        /// <summary>
        /// Goes through the main constructor with an empty exclusion list.
        /// </summary>
        public TalkingPointCategorySelectionPopupViewModel() : this(new List<int>())
        {
        }

        public TalkingPointCategorySelectionPopupViewModel(List<int> excludedItems)
        {
            this.excludeList = excludedItems == null ? new List<int>() : excludedItems;

            _talkingPointService = App.Container.Resolve<ITalkingPointService>();
            // Loading in the constructor means the popup opens already filled; SearchBarText is
            // still null here, so nothing is filtered out.
            this.GetCategories();
        }

        public async Task DownloadList()
        {
            await _talkingPointService.DownloadTalkingPointCategoryList();

            this.GetCategories();
        }

        private void GetCategories()
        {
            //Get the full list of categories ordered by sort index
            List<CategoryModel> items = _talkingPointService.GetTalkingPointCategoryList().OrderBy(o => o.sortIndex).ToList();

            // This Contains match is case-sensitive, unlike the one in FilterCategories. For
            // example, the text "cat" keeps "Catalog" there but not here.
            if (!String.IsNullOrEmpty(SearchBarText))
            {
                items = items.Where(o => o.name.Contains(this.SearchBarText)).ToList<CategoryModel>();
            }

            this.CategoryList = new ObservableCollection<CategoryModel>(items);
        }


        public void FilterCategories()
        {
            if (String.IsNullOrEmpty(SearchBarText))
            {
                this.GetCategories();
            }
            else
            {
                // Filters first, then sorts. Both sides are lower-cased, so the match ignores
                // case.
                var items = _talkingPointService.GetTalkingPointCategoryList().Where(x => x.name.ToLower().Contains(SearchBarText.ToLower())).OrderBy(o => o.sortIndex).ToList<CategoryModel>();
                this.CategoryList = new ObservableCollection<CategoryModel>(items);
            }
        }

        //Add a new category
        public async Task<string> SaveNewCategory(string CategoryName, int ParentId = 0)
        {
            // Stays the OK string unless the service returns id 0 or an exception occurs, in which
            // case the exception message is returned instead.
            string response = AppStrings.SaveData_Ok;
            try
            {
                // The new category is sent with id 0 and empty text fields; the taxonomy constant
                // and ParentId (0 by default) set where it belongs.
                CategoryModel newCategory = new CategoryModel()
                { id = 0, count = 0, description = string.Empty, link = string.Empty, name = CategoryName, slug = string.Empty, taxonomy = AppConstants.TalkingPointCategoryTaxonomyName, parent = ParentId };
                int newId = await _talkingPointService.CreateTalkingPointCategory(newCategory);
                // A returned id of 0 is read as the service refusing the save.
                if (newId != 0)
                {
                    //Re bind the list
                    this.GetCategories();
                }
                else
                {
                    response = AppStrings.SaveData_NotAllowed;
                }
            }
            catch (Exception ex)
            {
                response = ex.Message;
                // The file and method names for the log are taken from the current stack frame.
                string thisFile = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                string thisMethod = new System.Diagnostics.StackTrace(true).GetFrame(0).GetMethod().Name;
                ErrLog.Log(thisFile, thisMethod, ex);
            }
            return response;
        }

    }
}
