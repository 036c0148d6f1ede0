/*
 * Asynchronous contract for tags: create by name, fetch one by ID or a list by search text with
 * skip and take, update and delete.
 */
using Jetty_Mobile.Models.Tags;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.Tags;
internal interface ITagService
{
    Task<TagModel> CreateTag(string tagName);
    Task<bool> DeleteTag(TagModel tag);
    Task<TagModel> GetTagDetail(int tagID);
    Task<IEnumerable<TagModel>> GetTagList(string searchValue, int skip, int take);
    Task<bool> UpdateTag(TagModel tag);
}
