using Jetty_Mobile.DeviceDB.DBEntities;
using Jetty_Mobile.DeviceDB.DBServices;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.DeviceDB.DBTables;

public class InquiryCategoryTable : BaseDBTable<InquiryCategory>
{
    #region Properties

    private readonly BaseCategoryService<InquiryCategory> _categoryService = new BaseCategoryService<InquiryCategory>("InquiryCategoryTable");

    #endregion Properties




    #region Constructors

    public InquiryCategoryTable() : base()
    {
        _categoryService.OnBuildNewCategory += (CategoryModel category, int displayDepth, int index) =>
        {
            InquiryCategory ret = new InquiryCategory(category);
            return ret;
        };

        _categoryService.OnSaveCategory += (InquiryCategory category, int childCount) =>
        {
            InquiryCategory pc = category as InquiryCategory;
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
