/*
 * Fetches newsfeed items by skip, take and profile IDs, and the media monitor settings.
 */
using Jetty_Mobile.Models.NewsFeed;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.NewsFeed;

public interface INewsFeedService
{
    Task<IEnumerable<NewsFeedModel>> GetNewsFeedList(
        int skip,
        int take,
        List<int> profiles);

    Task<MediaMonitorSettingsModel> GetMediaMonitorSettings();
}
