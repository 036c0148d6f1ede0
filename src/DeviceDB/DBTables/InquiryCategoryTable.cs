/*
 * Stores downloaded inquiry categories by hooking a BaseCategoryService to this table. One handler
 * wraps a CategoryModel in an InquiryCategory and another saves it through this table.
 * SaveDownloadedItems hands the incoming list to the service and returns whatever the service
 * returns.
 */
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
            return new InquiryCategory(category);
        };

        // A null category returns -1 without saving. When childCount equals the service's
        // EmptyCount marker, the entity's existing ChildCount is left as it was.
        _categoryService.OnSaveCategory += (InquiryCategory category, int childCount) =>
        {
            if (category == null)
                return -1;

            if (childCount != BaseCategoryService<InquiryCategory>.EmptyCount)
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
