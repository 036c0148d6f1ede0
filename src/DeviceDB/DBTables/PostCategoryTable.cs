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
                DBEntities.PostCategory ret = new PostCategory(category);
                return ret;
            };

            _categoryService.OnSaveCategory += (PostCategory category, int childCount) =>
            {
                DBEntities.PostCategory pc = category as DBEntities.PostCategory;
                if (pc == null)
                    return -1;

                if (childCount != -1)
                    pc.ChildCount = childCount;

                return Save(pc);
            };
        }

        #endregion Constructors




        #region Public Functions

        public int SaveDownloadedItems(IEnumerable<CategoryModel> items)
        {
            int ret = _categoryService.SaveDownloadedItems(items);

            return ret;
        }

        #endregion Public Functions
    }
}
