/*
 * Declares template operations: create, delete, detail by id, paged listing with optional search,
 * child templates under a parent id, and update, plus parent lists.
 */
using Jetty_Mobile.Models.Templates;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.Templates;
public interface ITemplateService
{
    Task<int> CreateTemplate(TemplateModel template);
    Task<bool> DeleteTemplate(TemplateModel template);
    Task<TemplateModel> GetTemplateDetail(int templateID);
    Task<IEnumerable<TemplateModel>> GetTemplateList(int skip, int take, string searchValue = null);
    /// <summary>
    /// Pairs with GetChildTemplateList, which takes the same parent id plus skip and take paging.
    /// </summary>
    Task<int> GetChildTemplateCount(int parentId);
    Task<IEnumerable<TemplateModel>> GetChildTemplateList(int parentId, int skip, int take, string searchValue = null);
    Task<bool> UpdateTemplate(TemplateModel template);
    Task<IEnumerable<TemplateModel>> DownloadTemplateParentList();
    /// <summary>
    /// Unlike every other member this one is synchronous, and it returns TemplateParentModel rather
    /// than TemplateModel.
    /// </summary>
    IEnumerable<TemplateParentModel> GetTemplateParentList();
}
