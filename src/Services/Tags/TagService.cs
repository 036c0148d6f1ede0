using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Tags;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.Tags
{
    public class TagService : BaseService, ITagService
    {
        public async Task<TagModel> CreateTag(string tagName)
        {
            TagModel retVal = new();

            try
            {
                var url = ServiceEndpointUrls.CreateTag.SetParam("name", tagName).GetURL();

                HttpResponseMessage response = await _httpRequester.PostAsync(url);

                //  This endpoint is somewhat unconventional in that by default it returns BadRequest when you attempt to create a duplicate.
                //  Although this is by-design from the creator, it's not very useful for our context.
                //  When BadRequest, we're going to navigate deeper into the response to get the ID of the existing tag, then fetch that tag's details via our standard service.
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    retVal = await _httpRequester.DeserializeResponseAsync<TagModel>(response, content);
                }
                else if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    string badRequestResponseContent = await response.Content.ReadAsStringAsync();
                    HttpBadTagRequestResponse responseMsg = Newtonsoft.Json.JsonConvert.DeserializeObject<HttpBadTagRequestResponse>(badRequestResponseContent);

                    if (responseMsg.code.Equals("term_exists"))
                    {
                        int tagId = responseMsg.data.term_id;
                        retVal = await GetTagDetail(tagId);
                    }
                    else
                    {
                        throw new InvalidOperationException(responseMsg?.Message);
                    }
                }
                else
                {
                    throw new InvalidOperationException(response.ReasonPhrase);
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
            return retVal;
        }

        public async Task<bool> DeleteTag(TagModel tag)
        {
            bool success = false;

            //  Just to prevent Warning CS1998
            await Task.Delay(2000);
            return success;
        }

        public async Task<TagModel> GetTagDetail(int tagID)
        {
            TagModel retVal = new();

            try
            {
                var url = ServiceEndpointUrls.GetTagDetail.SetNamelessParam(tagID).GetURL();

                retVal = await _httpRequester.GetAsync<TagModel>(url);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
            return retVal;
        }

        //  Don't see the need for skip and take in the URL... this isn't a paginated list
        public async Task<IEnumerable<TagModel>> GetTagList(string searchValue, int skip, int take)
        {
            //  Show it all
            List<TagModel> list = new List<TagModel>();

            try
            {
                var url = ServiceEndpointUrls.GetTagList.SetNotEmptyParam("search", searchValue).SetParam("per_page", 100)
                                                         .GetURL();

                var fullList = await _httpRequester.GetAsync<List<TagModel>>(url);

                list = fullList.Skip(skip)
                               .Take(take)
                               .ToList();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return list;
        }

        public async Task<bool> UpdateTag(TagModel tag)
        {
            bool success = false;

            //  Just to prevent Warning CS1998
            await Task.Delay(100);
            return success;
        }

    }
}
