/*
 * Declares async talking point CRUD, listing and category operations. Talking points can be listed
 * paged by category, in full, or as children of a parent, with a separate child count. Categories
 * are downloaded asynchronously and also exposed through synchronous list, hierarchy and ID lookup
 * methods.
 */
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.TalkingPoints;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.TalkingPoints;
public interface ITalkingPointService
{
    Task<int> CreateTalkingPoint(TalkingPointModel talkingPoint);
    Task<bool> UpdateTalkingPoint(TalkingPointModel talkingPoint);
    Task<bool> DeleteTalkingPoint(TalkingPointModel talkingPoint);
    Task<TalkingPointModel> GetTalkingPointDetail(int talkingPointID);
    /// <summary>
    /// When omitted, categoryID defaults to CategoryModel.NoneCategoryID and searchValue to null.
    /// </summary>
    Task<IEnumerable<TalkingPointModel>> GetTalkingPointList(int skip, int take, int categoryID = CategoryModel.NoneCategoryID, string searchValue = null);
    /// <summary>
    /// Takes no skip or take, so its arguments do not page the results.
    /// </summary>
    Task<IEnumerable<TalkingPointModel>> GetFullTalkingPointList(string searchValue = null);
    Task<IEnumerable<TalkingPointModel>> GetChildTalkingPointList(int parentID, int skip, int take, string searchValue = null);
    Task<int> GetChildTalkingPointCount(int parentId);
    Task<int> CreateTalkingPointCategory(CategoryModel category);
    Task<IEnumerable<CategoryModel>> DownloadTalkingPointCategoryList();
    IEnumerable<CategoryModel> GetTalkingPointCategoryHierarchy(bool addNone = false);
    IEnumerable<CategoryModel> GetTalkingPointCategoryList();
    CategoryModel FindCategory(int categoryID);
}
