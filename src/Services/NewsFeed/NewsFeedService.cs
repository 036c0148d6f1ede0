/*
 * Fetches one page of news feed media items by posting a paging request that names the profile ids
 * and every media type except Twitter, and fetches the media monitor settings with a GET. Both
 * methods log failures through ErrLog and return a fallback value instead of throwing: an empty
 * list, or a new settings object. They share only the inherited _httpRequester.
 */
using Jetty_Mobile.Models.NewsFeed;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;

namespace Jetty_Mobile.Services.NewsFeed
{
    public class NewsFeedService : BaseService, INewsFeedService
    {
        /// <summary>
        /// Gets a list of mediaContent items for the given skip,take and profileId's
        /// </summary>
        /// <param name="profiles">the profile id's to search</param>
        public async Task<IEnumerable<NewsFeedModel>> GetNewsFeedList(int skip, int take, List<int> profiles)
        {
            List<NewsFeedModel> retList = new List<NewsFeedModel>();
            // Converts the skip/take window into a one-based page number by integer division, so
            // take must be nonzero. For example, skip 40 with take 20 gives page 3, and skip 25
            // with take 20 gives page 2.
            int pageNumber = (skip / take) + 1;

            NotifiedPostModel postData = new NotifiedPostModel
            {
                pageSize = take,
                page = pageNumber,
                mediaTypes = new List<int>(),
                searchProfileIds = profiles
            };

            // Every value of NewsfeedMediaType is requested apart from Twitter, which the loop
            // below filters out, so a new enum member is included without further changes.
            NewsfeedMediaType[] mediaTypes = Enum.GetValues<NewsfeedMediaType>();
            int twitterType = (int)NewsfeedMediaType.Twitter;//Twitter not supported at this time

            foreach (var x in mediaTypes)
            {
                int mediaType = (int)x;

                if (mediaType != twitterType)
                {
                    postData.mediaTypes.Add(mediaType);
                }
            }
            try
            {
                // When the JETTY_NOTIFIED_URL environment variable is set, it overrides the
                // configured endpoint.
                string url = Environment.GetEnvironmentVariable("JETTY_NOTIFIED_URL") ?? ServiceEndpointUrls.GetNotifiedMediaList.GetURL();

                // The security token from AppConstants is sent as an extra request header
                // alongside the posted paging data.
                HttpPostHeader notifyHeader = new HttpPostHeader
                {
                    HeaderKey = AppConstants.NotifiedSecurityTokenName,
                    HeaderValue = AppConstants.NotifiedSecurityToken
                };

                retList = await _httpRequester.PostAsyncWithCustomContentResult<List<NewsFeedModel>>(url, postData, notifyHeader);
            }
            catch (Exception ex)
            {                
                // Frame 0 is the executing method, and its file name is read from debug symbols
                // for the log entry.
                string thisFile = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                string thisMethod = nameof(GetNewsFeedList);
                ErrLog.Log(thisFile, thisMethod, ex);
            }

            return retList;
        }

        /// <summary>
        /// Gets the Media Monitor Settings object from the web service
        /// </summary>
        public async Task<MediaMonitorSettingsModel> GetMediaMonitorSettings()
        {
            MediaMonitorSettingsModel retVal = null;
            try
            {
                string url = ServiceEndpointUrls.MediaMonitorSettings.GetURL();
                retVal = await _httpRequester.GetAsync<MediaMonitorSettingsModel>(url);
                // Only a settings object that was actually downloaded is marked enabled; the
                // fallback built on the return line keeps its default values.
                if(retVal != null)
                {
                    retVal.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                string thisFile = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                string thisMethod = nameof(GetMediaMonitorSettings);
                ErrLog.Log(thisFile, thisMethod, ex);
            }
            return (retVal == null ? new MediaMonitorSettingsModel() : retVal);
        }
    }
}
