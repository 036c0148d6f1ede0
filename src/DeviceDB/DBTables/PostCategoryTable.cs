/*
 * Persists downloaded post categories by subscribing two handlers to a BaseCategoryService. One
 * handler builds a PostCategory from each CategoryModel, and the other saves it through this
 * table's Save. SaveDownloadedItems forwards the list to the service and passes its result back to
 * the caller.
 */
using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.DeviceDB.DBServices;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.DeviceDB.DBTables
{
    public class PostCategoryTable : BaseDBTable<DBEntities.PostCategory>
    {
        #region Properties

        private readonly BaseCategoryService<PostCategory> _categoryService = new BaseCategoryService<PostCategory>("PostCategoryTable");

        #endregion Properties




        #region Constructors

        public PostCategoryTable() : base()
        {
            _categoryService.OnBuildNewCategory += (CategoryModel category, int displayDepth, int index) =>
            {
                return new PostCategory(category);
            };

            // A null category yields -1 and the table is not touched. ChildCount is overwritten
            // only when the service passes something other than EmptyCount, so a count the entity
            // already holds is kept otherwise.
            _categoryService.OnSaveCategory += (PostCategory category, int childCount) =>
            {
                if (category == null)
                    return -1;

                if (childCount != BaseCategoryService<PostCategory>.EmptyCount)
                    category.ChildCount = childCount;

                return Save(category);
            };
        }

        #endregion Constructors




        #region Public Functions

        public int SaveDownloadedItems(IEnumerable<CategoryModel> items)
        {
            return _categoryService.SaveDownloadedItems(items);
        }

        #endregion Public Functions
    }
}
