/*
 * Identifies a tweet and its author and can carry extra engagement figures. displayHtml uses
 * tweetId to embed the tweet.
 */
namespace Jetty_Mobile.Models.NewsFeed;

public class TwitterMetaData
{
    public string? tweetId
    {
        get;
        set;
    }
    public long userId
    {
        get;
        set;
    }
    public CommonMetaData? extraMetaData
    {
        get;
        set;
    }
    public bool exposeExtraTwitterMetadata
    {
        get;
        set;
    }

    /// <summary>
    /// The sample uses zero ids and an empty nested metadata object.
    /// </summary>
    public static TwitterMetaData BuildSampleMetaData()
    {
        return new TwitterMetaData
        {
            tweetId = "0",
            userId = 0,
            extraMetaData = CommonMetaData.BuildSampleMetaData(),
            exposeExtraTwitterMetadata = false,
        };
    }
}
