/*
 * Keeps a list of talking points loaded through the base list logic and shows only those that
 * belong to one selected category. LoadItemList lets the base class fill ItemList, then picks the
 * first category from the service's hierarchy on the first load, or re-filters for the current
 * category on later loads. GetTalkingPoints builds a new filtered collection and raises change
 * notices for it and for its two count flags. It also clears IsLoadingData, which
 * LoadDefaultCategory and OnTopCategoryChanged set. New talking points made here start tagged with
 * the selected category.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections;
using Autofac;
using Newtonsoft.Json;

using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Services.TalkingPoints;

using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Resources.Localization;


namespace Jetty_Mobile.ViewModels.TalkingPoints
{
    public class CategorizedTalkingPointListViewModel : BaseListPageViewModel<TalkingPointModel>
    {
        private ITalkingPointService _talkingPointService;

        /// <summary>
        /// Set by LoadDefaultCategory and OnTopCategoryChanged and cleared at the end of
        /// GetTalkingPoints; LoadDefaultCategory returns at once while it is true.
        /// </summary>
        public bool IsLoadingData { get; set; } = false;
        /// <summary>
        /// Once the default category load has been attempted, LoadItemList only re-filters with the
        /// current category instead of choosing the default again.
        /// </summary>
        public bool LoadedDefaultCategory { get; set; } = false;

        /// <summary>
        /// Starts as the none category, so until a category is chosen BuildNewTalkingPoint adds no
        /// category to new items.
        /// </summary>
        private CategoryModel _selectedCategory = CategoryModel.NoneCategory;
        public CategoryModel SelectedCategory 
        { 
            get => _selectedCategory; 
            set 
            { 
                SetValue(ref _selectedCategory, value); 
            } 
        }

        private ObservableCollection<TalkingPointModel> _talkingPoints = new ObservableCollection<TalkingPointModel>();
        public ObservableCollection<TalkingPointModel> TalkingPoints 
        { 
            get => _talkingPoints; 
            set 
            { 
                SetValue(ref _talkingPoints, value);
            } 
        }

        /// <summary>
        /// Both flags are computed from the current collection and raise no notice of their own, so
        /// GetTalkingPoints raises one for each after replacing TalkingPoints.
        /// </summary>
        public bool HasTalkingPoints { get { return TalkingPoints.Count > 0; } }

        public bool TalkingPointsEmpty { get { return TalkingPoints.Count == 0; } }

        public CategorizedTalkingPointListViewModel() : base()
        {
            _talkingPointService = App.Container.Resolve<ITalkingPointService>();
         }

        /// <summary>
        /// The category is pre-filled only when the selected id is greater than the none category's
        /// id; while the none category is selected, no category is added.
        /// </summary>
        public TalkingPointModel BuildNewTalkingPoint()
        {
            TalkingPointModel item = new TalkingPointModel();
            if (this.SelectedCategory.id > CategoryModel.NoneCategory.id)
            {
                item.talking_points_category.Add(this.SelectedCategory.id);
                item.categoryDisplay.Add(this.SelectedCategory);
            }

            return item;
        }

        public void LoadDefaultCategory()
        {
            if (true == IsLoadingData)
            {
                //Don't allow multiple instances of loading to run
                return;
            }
            IsLoadingData = true;
            // Marked before the fetch, so even an empty or failed fetch makes later LoadItemList
            // calls go straight to filtering.
            LoadedDefaultCategory = true;

            try
            {
                //Load default category
                List <CategoryModel> pageCategories = _talkingPointService.GetTalkingPointCategoryHierarchy(true) as List<CategoryModel>;

                //Select default category
                if ((pageCategories != null) && (pageCategories.Count > 0))
                {
                    // The first entry of the hierarchy becomes the default category.
                    this.SelectedCategory = pageCategories[0];
                    this.OnPropertyChanged("SelectedCategory");

                    this.GetTalkingPoints();
                }

            }
            catch(Exception ex)
            {
                string thisFile = "ViewModels\\TalkingPoints\\CategorizedTalkingPointListViewModel.cs";
                ErrLog.Log(ex, thisFile, "LoadDefaultCategory", false);
            }
        }

        /// <summary>
        /// The base load runs first so that the filtering below sees the newly loaded ItemList; the
        /// base result is returned unchanged.
        /// </summary>
        public async override Task<bool> LoadItemList(bool resetList = true, int initialTakeCount = 100, int loadMoreTakeCount = 50)
        {
            bool results = await base.LoadItemList(resetList, initialTakeCount, loadMoreTakeCount);
            if (this.LoadedDefaultCategory == true)
            {
                this.GetTalkingPoints();
            }
            else
            {
                this.LoadDefaultCategory();
            }
            return results;

        }

        protected async override Task<IEnumerable<TalkingPointModel>> GetListItems(int skipCount, int takeCount)
        {
            // Asks the service for the full talking point list, filtered by the search bar text.
            return await _talkingPointService.GetFullTalkingPointList(SearchBarText);
        }

        /// <summary>
        /// The filter runs even if setting the category throws, in which case it uses whichever
        /// category is still selected.
        /// </summary>
        public void OnTopCategoryChanged(CategoryModel category)
        {
            IsLoadingData = true;

            try
            {
                this.SelectedCategory = category;
            }
            catch (Exception ex)
            {
                string thisFile = "ViewModels\\TalkingPoints\\CategorizedTalkingPointListViewModel.cs";
                ErrLog.Log(ex, thisFile, "OnTopCategoryChanged", false);
            }

            this.GetTalkingPoints();
        }

        /// <summary>
        /// Rebuilds the list from ItemList rather than from the shown list, so switching categories
        /// back and forth loses no items. A null ItemList gives an empty collection, which makes
        /// TalkingPointsEmpty true.
        /// </summary>
        public void GetTalkingPoints()
        {
            try
            {
                ObservableCollection<TalkingPointModel> categoryTalkingPoints = new ObservableCollection<TalkingPointModel>();

                //Filter talking points by selected category
                if (ItemList != null)
                {
                    foreach (TalkingPointModel re in ItemList)
                    {
                        if (re.BelongsToCategory(SelectedCategory.id))
                        {
                            categoryTalkingPoints.Add(re);
                        }

                    }
                }

                this.TalkingPoints = categoryTalkingPoints;
                this.OnPropertyChanged("TalkingPoints");
                this.OnPropertyChanged("HasTalkingPoints");
                this.OnPropertyChanged("TalkingPointsEmpty");

            }
            catch (Exception ex)
            {
                string thisFile = "ViewModels\\TalkingPoints\\CategorizedTalkingPointListViewModel.cs";
                ErrLog.Log(ex, thisFile, "GetTalkingPoints", false);
            }

            // Placed after the try block, so the flag is reset whether or not filtering threw.
            IsLoadingData = false;
        }


        public async override Task<bool> DeleteItem(TalkingPointModel deletedItem)
        {
            return await _talkingPointService.DeleteTalkingPoint(deletedItem);
        }

    }
}
