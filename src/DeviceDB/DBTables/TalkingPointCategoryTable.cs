using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.DeviceDB.DBServices;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.DeviceDB.DBTables
{
    /// <summary>
    /// The <see cref="TalkingPointCategoryTable"/> class contains methods related to the TalkingPointCategory DB Table.
    /// </summary>
    public class TalkingPointCategoryTable : BaseDBTable<TalkingPointCategory>
    {
        // The _categoryService variable contains an instance of the category service that saves the Talking Point Categories.
        private BaseCategoryService<TalkingPointCategory> _categoryService = new BaseCategoryService<TalkingPointCategory>("TalkingPointCategoryTable");

        /// <summary>
        /// This initializes an instance of the <see cref="TalkingPointCategoryTable"/> class.
        /// </summary>
        public TalkingPointCategoryTable() : base()
        {
            // Updates the category services to match the this talking point service.
            {
                // The handlers are set here, before any save, so the service never falls back to
                // its default builder and saver.
                _categoryService.OnBuildNewCategory += delegate (CategoryModel category, int displayDepth, int index)
                {
                    return new TalkingPointCategory(category, displayDepth, index);
                };
                _categoryService.OnSaveCategory += delegate (TalkingPointCategory category, int childCount)
                {
                    if (category != null)
                    {
                        // On the first save EmptyCount leaves ChildCount as the entity was built;
                        // the second save writes the total number of descendants.
                        if (childCount != BaseCategoryService<TalkingPointCategory>.EmptyCount)
                        {
                            category.ChildCount = childCount;
                        }
                        return Save(category);
                    }
                    else
                    {
                        // -1 equals EmptyCount, so the service treats a null entity as a failed
                        // save and skips its subtree.
                        return -1;
                    }
                };

            }
        }

        /// <summary>
        /// This method saves the downloaded Talking Point Category items retrieved from remote target to the device database repository.
        /// </summary>
        /// <param name="items">The items parameter contains a list of Talking Point Category items.</param>
        /// <returns> Returns an integer with the number of Talking Point Category items saved.</returns>
        public int SaveDownloadedItems(IEnumerable<CategoryModel> items)
        {

            return _categoryService.SaveDownloadedItems(items);
        }
    }
}
