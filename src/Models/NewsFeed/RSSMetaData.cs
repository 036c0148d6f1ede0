/*
 * Holds two RSS integers; the sample builder leaves both at zero.
 */
namespace Jetty_Mobile.Models.NewsFeed;

public class RSSMetaData
{
    public int rssType
    {
        get;
        set;
    }
    public int timing
    {
        get;
        set;
    }

    public static RSSMetaData BuildSampleMetaData()
    {
        return new RSSMetaData
        {
        };
    }
}
