/*
 * Shows talking points filtered by a two-level category picker. On the first load, the base loader
 * fills ItemList and then LoadCategories runs. It builds the top-level categories and selects the
 * first one. GetCategoryChildren then fills and selects its first child, and GetTalkingPoints
 * filters ItemList to the active category. Later loads find TopLevelCategories already filled and
 * only run the filter again. IsLoadingData is a guard shared by the load and change handlers.
 * GetTalkingPoints clears it at its end, and the catch blocks clear it when an earlier step fails,
 * so the guard cannot stay stuck.
 */
using Autofac;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Services;
using Jetty_Mobile.Services.TalkingPoints;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Jetty_Mobile.ViewModels.TalkingPoints
{
    public class TalkingPointListPageViewModel : BaseListPageViewModel<TalkingPointModel>
    {

        #region Service

        private ITalkingPointService _talkingPointService;

        #endregion

        #region Public Injection fields

        public ObservableCollection<CategoryModel> TopLevelCategories { get => _topLevelCategories; 
            set { SetValue(ref _topLevelCategories, value); }
        }

        public CategoryModel SelectedParentCategory
        {
            get => _selectedParentCategory;
            set { SetValue(ref _selectedParentCategory, value); }
        }

        public ObservableCollection<CategoryModel> ChildCategories { get => _childCategories; 
            set { SetValue(ref _childCategories, value); } 
        }

        /// <summary>
        /// Computed from ChildCategories with no notification of its own, so GetCategoryChildren
        /// raises its change by name after replacing the list.
        /// </summary>
        public bool HasChildCategories { get => ChildCategories.Count > 0; }

        public CategoryModel SelectedChildCategory { get => _selectedChildCategory; 
            set { SetValue(ref _selectedChildCategory, value); }
        }

        public ObservableCollection<TalkingPointModel> TalkingPoints { get => _talkingPoints; 
            set { SetValue(ref _talkingPoints, value); }
        }

        /// <summary>
        /// Both flags are computed and are only refreshed in the view because GetTalkingPoints
        /// raises their names after replacing TalkingPoints.
        /// </summary>
        public bool HasTalkingPoints { get => TalkingPoints.Count > 0; }
        public bool TalkingPointsEmpty { get => TalkingPoints.Count == 0; }

        /// <summary>
        /// A selected child counts only when its id is above NoneCategory's id; otherwise the
        /// parent's id is used, and 0 if nothing is selected. For example, a real child 12 under
        /// parent 3 gives 12, while the NoneCategory entry under parent 3 gives 3.
        /// </summary>
        public int ActiveCategoryID
        { 
            get
            {
                if (SelectedChildCategory != null)
                {
                    if (SelectedChildCategory.id > CategoryModel.NoneCategory.id)
                    {
                        return SelectedChildCategory.id;
                    }
                }

                if (SelectedParentCategory != null)
                {
                    return SelectedParentCategory.id;
                }

                return 0;
            } 
        }
        #endregion

        #region Bindable Data

        private ObservableCollection<CategoryModel> _topLevelCategories = new ObservableCollection<CategoryModel>();
        private CategoryModel _selectedParentCategory = null;
        private ObservableCollection<CategoryModel> _childCategories = new ObservableCollection<CategoryModel>();
        private CategoryModel _selectedChildCategory = null;
        private ObservableCollection<TalkingPointModel> _talkingPoints = new ObservableCollection<TalkingPointModel>();
        #endregion

        /// <summary>
        /// Re-entrancy guard: it is set by LoadCategories and the two change handlers, and cleared
        /// at the end of GetTalkingPoints or in a catch block.
        /// </summary>
        public bool IsLoadingData { get; set; } = false;

        #region Constructor

        public TalkingPointListPageViewModel()
        {
            _talkingPointService = App.Container.Resolve<ITalkingPointService>();

            // Provide a handler for LoginTokenExpired events for Service Events
            ((BaseService)_talkingPointService).OnLoginTokenExpired += Service_LoginTokenExpired;
        }

        #endregion

        /// <summary>
        /// The child is added before the parent, so with a real child 12 under parent 3 the new
        /// item gets categories [12, 3]. With no real child it gets only [3]; with nothing selected
        /// it gets none.
        /// </summary>
        public TalkingPointModel BuildNewTalkingPoint()
        {
            TalkingPointModel retVal = new TalkingPointModel();

            // Default the new talking point to belong to the selected category.
            if (SelectedChildCategory != null)
            {
                if (SelectedChildCategory.id > CategoryModel.NoneCategory.id)
                {
                    retVal.talking_points_category.Add(SelectedChildCategory.id);
                    retVal.categoryDisplay.Add(SelectedChildCategory);
                }
            }

            if (SelectedParentCategory != null)
            {
                retVal.talking_points_category.Add(SelectedParentCategory.id);
                retVal.categoryDisplay.Add(SelectedParentCategory);
            }

            return retVal;
        }

        /// <summary>
        /// When categories already exist this only filters again, which suits search changes. The
        /// first load goes through LoadCategories, which returns at once if IsLoadingData is
        /// already set.
        /// </summary>
        public override async Task<bool> LoadItemList(bool resetList = true, int initialTakeCount = 100, int loadMoreTakeCount = 50)
        {
            bool results = await base.LoadItemList(resetList, initialTakeCount, loadMoreTakeCount);

            // This method re-filters the array on search events.
            if (TopLevelCategories.Any())
            {
                GetTalkingPoints();
            }
            else
            {
                // This is the version that is used when the page is first loaded
                LoadCategories();
            }

            return results;
        }

        /// <summary>
        /// The service returns every item matching the search text on each call, and paging is done
        /// in memory; for example, skip 100 and take 50 yields items 101 to 150.
        /// </summary>
        protected override async Task<IEnumerable<TalkingPointModel>> GetListItems(int skipCount, int takeCount)
        {
            var results = await _talkingPointService.GetFullTalkingPointList(SearchBarText);

            return results.Skip(skipCount).Take(takeCount);
        }

        #region Category Sub-Load

        /// <summary>
        /// The hierarchy result is cast with "as", so a result that is not a
        /// List&lt;CategoryModel&gt; is treated like null and leaves TopLevelCategories empty.
        /// </summary>
        public void LoadCategories()
        {
            if (IsLoadingData == true)
            {
                return;
            }
            IsLoadingData = true;

            try
            {
                // Get the categories.
                var categoryHierarchy = _talkingPointService.GetTalkingPointCategoryHierarchy(true) as List<CategoryModel>;

                if (categoryHierarchy == null)
                {
                    TopLevelCategories = new ObservableCollection<CategoryModel>();
                }
                else
                {
                    TopLevelCategories = new ObservableCollection<CategoryModel>(categoryHierarchy);
                }

                // Now that we have the categories active - set the first top category as the selected one
                if (TopLevelCategories.Count > 0)
                {
                    SelectedParentCategory = TopLevelCategories[0];
                }
                else
                {
                    SelectedParentCategory = null;
                }

                OnPropertyChanged("TopLevelCategories");
                OnPropertyChanged("SelectedParentCategory");

                // Load in the sub-categories
                GetCategoryChildren();
            }
            catch (Exception ex)
            {
                // GetTalkingPoints will not run after this failure, so the guard is cleared here
                // so that later loads are not blocked.
                ErrLog.Log(ex);
                IsLoadingData = false;
            }
        }

        /// <summary>
        /// Ignored while another load is in progress. The guard set here is cleared by
        /// GetTalkingPoints at the end of GetCategoryChildren.
        /// </summary>
        public void OnTopCategoryChange()
        {
            if(IsLoadingData == true)
            {
                return;
            }
            IsLoadingData = true;

            GetCategoryChildren();
        }

        /// <summary>
        /// This does not check the guard itself. A null parent or a parent with null
        /// ChildCategories gives an empty child list and a null child selection, so
        /// ActiveCategoryID falls back to the parent id or 0.
        /// </summary>
        public void GetCategoryChildren()
        {
            try
            {
                // Get the child categories.
                ObservableCollection<CategoryModel> childrenList = new ObservableCollection<CategoryModel>();

                if (SelectedParentCategory != null)
                {
                    if (SelectedParentCategory.ChildCategories != null)
                    {
                        childrenList = new ObservableCollection<CategoryModel>(SelectedParentCategory.ChildCategories);
                    }
                }

                ChildCategories = childrenList;

                // Now that we have the child categories active - set the first child category as the selected one
                if (childrenList.Count > 0)
                {
                    SelectedChildCategory = childrenList[0];
                }
                else
                {
                    SelectedChildCategory = null;
                }

                OnPropertyChanged("ChildCategories");
                OnPropertyChanged("SelectedChildCategory");
                OnPropertyChanged("HasChildCategories");

                // Get the talking points that belong the the selected sub category.
                GetTalkingPoints();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
                IsLoadingData = false;
            }
        }

        /// <summary>
        /// Ignored while a load is in progress; GetTalkingPoints clears the guard this sets.
        /// </summary>
        public void OnSubCategoryChange()
        {
            if (IsLoadingData == true)
            {
                return;
            }
            IsLoadingData = true;

            GetTalkingPoints();
        }

        /// <summary>
        /// A new collection is built on each call from ItemList, keeping items for which
        /// BelongsToCategory(ActiveCategoryID) is true. If ItemList is null, the result is an empty
        /// list.
        /// </summary>
        public void GetTalkingPoints()
        {
            try
            {
                var points = new ObservableCollection<TalkingPointModel>();
                if (ItemList != null)
                {
                    foreach (var item in ItemList)
                    {
                        if (item.BelongsToCategory(ActiveCategoryID))
                        {
                            points.Add(item);
                        }
                    }
                }

                TalkingPoints = points;
                OnPropertyChanged("TalkingPoints");
                OnPropertyChanged("HasTalkingPoints");
                OnPropertyChanged("TalkingPointsEmpty");
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            // This runs after the try and catch, so the guard is cleared whether or not filtering
            // succeeded.
            IsLoadingData = false;
        }

        #endregion

        #region Delete Methods

        /// <summary>
        /// Deletes an item from the data service
        /// </summary>
        /// <param name="deletedItem">
        /// The item which should be deleted.
        /// </param>
        /// <returns>
        /// A bool value:
        /// True - If the item was deleted successfully.
        /// False - If the item could not be deleted.
        /// </returns>
        public override async Task<bool> DeleteItem(TalkingPointModel deletedItem)
        {
            return await _talkingPointService.DeleteTalkingPoint(deletedItem);
        }

        #endregion
    }
}
