/*
 * Gathers engagement counts and author details for a news item, with separate fields for general,
 * Facebook, Twitter and other figures. NewsFeedModel holds one instance per source, and
 * TwitterMetaData nests one as extra data. The counts are non-nullable numbers, so a value absent
 * from the data stays at zero.
 */
using Jetty_Mobile.ViewModels;
namespace Jetty_Mobile.Models.NewsFeed;

public class CommonMetaData
{
    public int reach
    {
        get;
        set;
    }
    public int engagement
    {
        get;
        set;
    }

    public string? authorImageUrl
    {
        get;
        set;
    }

    public int facebookShareTotalCount
    {
        get;
        set;
    }
    public int facebookCommentTotalCount
    {
        get;
        set;
    }
    public int facebookReactionTotalCount 
    {
        get;
        set;
    }

    public int articleChildCount
    {
        get;
        set;
    }
    public long authorId
    {
        get;
        set;
    }
    public int likeCount
    {
        get;
        set;
    }
    public int commentCount
    {
        get;
        set;
    }
    public int shareCount
    {
        get;
        set;
    }
    public int forumThreadReplyCount
    {
        get;
        set;
    }
    public int threadParticipantsCount
    {
        get;
        set;
    }
    /// <summary>
    /// geo is held as a single string, unlike the numeric coordinates in CommonLocationData.
    /// </summary>
    public string? geo
    {
        get;
        set;
    }
    public int twitterRetweetCount
    {
        get;
        set;
    }
    public int twitterReplyCount
    {
        get;
        set;
    }
    public int twitterFavoriteCount
    {
        get;
        set;
    }
    public int twitterLongitude
    {
        get;
        set;
    }
    public int twitterLatitude
    {
        get;
        set;
    }
    public string? twitterUserHandle
    {
        get;
        set;
    }
    public int viewCount
    {
        get;
        set;
    }
    public int appreciationCount
    {
        get;
        set;
    }
    public int empathyCount
    {
        get;
        set;
    }
    public int impressionCount
    {
        get;
        set;
    }
    public int interestCount
    {
        get;
        set;
    }
    public int entertainmentCount
    {
        get;
        set;
    }
    public int praiseCount
    {
        get;
        set;
    }
    public int uniqueImpressionCount
    {
        get;
        set;
    }

    /// <summary>
    /// Returns an instance with every number at zero and every string null. The sample news item
    /// uses it for each source.
    /// </summary>
    public static CommonMetaData BuildSampleMetaData()
    {
        return new CommonMetaData
        {
        };
    }
}
