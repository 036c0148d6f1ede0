using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.DeviceDB.DBServices
{
    /// <summary>
    /// The <see cref="BaseCategoryService{TDBItem}"/> class contains methods related with saving Category-like (Sub-category) items.
    /// </summary>
    /// <typeparam name="TDBItem">Contains the classname to return.</typeparam>
    public class BaseCategoryService<TDBItem> where TDBItem : BaseDBEntity, new()
    {
        // The EmptyCount is used to indicate that the ChildCount should not be updated.
        public const int EmptyCount = -1;

        // BuildNewCategory data type
        public delegate TDBItem BuildNewCategoryDelegate(CategoryModel category, int displayDepth, int sortIndex);

        // SaveCategory data type
        public delegate int SaveCategoryDelegate(TDBItem category, int childCount);

        // The _moduleName variable contains the name of the class that will be used in error logging.
        private string _moduleName = "BaseCategoryTable";

        /// <summary>
        /// The Category event is triggered when a new Category is being created. This particular event will build and populate the category based upon the API Model object.
        /// </summary>
        public BuildNewCategoryDelegate? OnBuildNewCategory { get; set; } = null;

        /// <summary>
        /// The Category event is triggered when a Category is being saved. This particular event will save the category to the database.
        /// </summary>
        public SaveCategoryDelegate? OnSaveCategory { get; set; } = null;

        /// <summary>
        /// This initializes an instance of the <see cref="BaseCategoryService{TDBItem}"/> class.
        /// </summary>
        public BaseCategoryService() : base()
        { }

        /// <summary>
        /// This initializes an instance of the <see cref="BaseCategoryService{TDBItem}"/> class.
        /// </summary>
        /// <param name="moduleName">The moduleName parameter contains the name of the module using this class to be used for error logging.</param>
        public BaseCategoryService(string moduleName) : this()
        {
            // This name is used only as the module label in error-log messages.
            _moduleName = moduleName;
        }

        /// <summary>
        /// This method builds a new Category object from the a category returned from the API.
        /// </summary>
        /// <param name="category">The category parameter contains the category API object.</param>
        /// <param name="displayDepth">The displayDepth parameter contains the display level number. This is used to indent the item, representing it is a child of the prior item.</param>
        /// <param name="sortIndex">The sortIndex parameter contains the display sequence number. This is used to preserve the sorting of the list to match the sequence in the API data.</param>
        /// <returns>Returns the a Category database object.</returns>
        public virtual TDBItem BuildNewCategory(CategoryModel category, int displayDepth, int sortIndex)
        {
            if (OnBuildNewCategory == null)
            {
                // With no builder assigned, a default entity is returned and is still passed on to
                // SaveCategory.
                return new();
            }
            else
            {
                return OnBuildNewCategory.Invoke(category, displayDepth, sortIndex);
            }
        }

        /// <summary>
        /// This method saves a category to the database.
        /// </summary>
        /// <param name="category">The category parameter contains the category database object.</param>
        /// <param name="childCount">The childCount parameter contains the number of child nodes of the parent category.</param>
        /// <returns>Returns an integer containing the status of the Save attempt.</returns>
        public virtual int SaveCategory(TDBItem category, int childCount = EmptyCount)
        {
            if (OnSaveCategory == null)
            {
                // With no saver assigned, every save reports failure, so SaveDownloadedItems saves
                // and counts nothing.
                return EmptyCount;
            }
            else
            {
                return OnSaveCategory.Invoke(category, childCount);
            }
        }

        /// <summary>
        /// This method saves the downloaded Category items retrieved from remote target to the device database repository.
        /// </summary>
        /// <param name="items">The items parameter contains a list of Category (and child) items.</param>
        /// <returns> Returns an integer with the number of Category items saved.</returns>
        public virtual int SaveDownloadedItems(IEnumerable<CategoryModel> items)
        {
            int count = 0;
            try
            {
                // Convert ienumerable list to an typed list to make counting easier and faster.
                List<CategoryModel> allCategories = new List<CategoryModel>(items);
                // Copying the list means the source sequence is enumerated only once.
                int allCategoriesCount = allCategories.Count;

                // Process Category items, if available
                if (allCategoriesCount > 0)
                {
                    // Process items in ascending order.
                    List<CategoryModel> parentCategories = new List<CategoryModel>(allCategories.Where(i => i.parent == 0).OrderBy(o => o.name));
                    // Children of every level are kept in one list; each recursion level filters
                    // it by parent id. Where keeps the name order, so siblings at every depth are
                    // saved alphabetically.
                    List<CategoryModel> childCategories = new List<CategoryModel>(allCategories.Where(i => i.parent != 0).OrderBy(o => o.name));

                    // Process parent categories first.
                    foreach (var category in parentCategories)
                    {
                        // Build database entity object
                        TDBItem categoryEntity = BuildNewCategory(category, 1, count);

                        // Update or insert Category entity. 
                        int result = SaveCategory(categoryEntity);
                        // When a parent fails to save, its whole subtree is skipped, which leaves
                        // count short of the API total.
                        if (result != EmptyCount)
                        {
                            // Increment count to represent total attempts
                            count++;

                            // Total number of children saved
                            int childrenCount = SaveDownloadedChildren(childCategories, category.id, count, 1);
                            // childrenCount includes grandchildren and deeper levels, so
                            // ChildCount holds the number of all descendants, not only direct
                            // children.
                            count += childrenCount;

                            // Update the count in the category model that represents the count of child items.
                            result = SaveCategory(categoryEntity, childrenCount);
                            if (result == EmptyCount)
                            {
                                ErrLog.Log(_moduleName, "SaveDownloadedItems", $"Unable to update category '{category.name}' child category count.");
                            }
                        }
                    }

                    // Santiy check
                    if (count != allCategoriesCount)
                    {
                        ErrLog.Log(_moduleName, "SaveDownloadedItems", $"{count} categories were cached verses {allCategoriesCount} categories read from API.");
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining categories; the count saved so far is still
                // returned.
                ErrLog.Log(ex);
            }
            return count;
        }

        /// <summary>
        /// This method saves a list of downloaded child Category items retrieved from remote target to the device database repository.
        /// </summary>
        /// <param name="items">The items parameter contains a list of Category items (may include parent items).</param>
        /// <param name="parentID">The parentID parameter contains the ID of the parent object.</param>
        /// <param name="baseIndex">The baseIndex  parameter contains the index to base the subsequent items in this list. It is usually the parent sort index plus one.</param>
        /// <param name="parentDepth">The parentDepth parameter contains the display level number of the parent. Children are indented one level deeper.</param>
        /// <returns> Returns an integer with the number of child Category items saved.</returns>
        private int SaveDownloadedChildren(IEnumerable<CategoryModel> items, int parentID, int baseIndex, int parentDepth)
        {
            int count = 0;
            try
            {
                // Process the child items of the parent.
                List<CategoryModel> subCategories = new(items.Where(i => i.parent == parentID));
                foreach (var category in subCategories)
                {
                    // Build database entity object
                    TDBItem categoryEntity = BuildNewCategory(category, parentDepth + 1, count + baseIndex);

                    // Update or insert Category entity. 
                    int result = SaveCategory(categoryEntity);
                    if (result != EmptyCount)
                    {
                        // Increment count to represent total attempts
                        count++;

                        // Total number of children saved
                        int childrenCount = SaveDownloadedChildren(items, category.id, count + baseIndex, parentDepth + 1);
                        count += childrenCount;

                        // Update the count in the category model that represents the count of child items.
                        result = SaveCategory(categoryEntity, childrenCount);
                        if (result == EmptyCount)
                        {
                            ErrLog.Log(_moduleName, "SaveDownloadedChildren", $"Unable to update category '{category.name}' child category count.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The count saved before the failure is returned, and the caller continues with
                // the next category.
                ErrLog.Log(ex);
            }
            return count;
        }
    }
}
