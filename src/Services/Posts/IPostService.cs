/*
 * Declares async post CRUD and paged search, plus shared lookups for status definitions, external
 * approvers and categories. Approvers and statuses have synchronous getters beside async Download
 * methods, while the category getter is itself async.
 */
using Jetty_Mobile.Models.Posts;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.Services.Posts;
public interface IPostService
{
    Task<int> CreatePost(PostModel post);
    Task<bool> DeletePost(PostModel post);
    Task<PostModel> GetPostDetail(int postID);
    Task<IEnumerable<PostModel>> GetPostList(string searchValue, int skip, int take);
    Task<bool> UpdatePost(PostModel post);
    // Common methods
    StatusDetails GetStatusDefinition(string statusSlug);
    Task<StatusDefinition> DownloadStatusDefinitions();
    IEnumerable<ApproverModel> GetExternalApproverList();
    Task<IEnumerable<ApproverModel>> DownloadExternalApprovers();
    Task<IEnumerable<CategoryModel>> GetCategoryList(bool refresh = false);
    Task<IEnumerable<CategoryModel>> DownloadPostCategoryList();
}
