/*
 * Describes a paged query for notified posts: page size and number, optional media-type and
 * search-profile filters, and an optional date range.
 */
using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Models.NewsFeed;

public class NotifiedPostModel
{
    public int pageSize
    {
        get;
        set;
    }
    public int page
    {
        get;
        set;
    }

    public List<int>? mediaTypes
    {
        get;
        set;
    }
    public List<int>? searchProfileIds
    {
        get;
        set;
    }

    public DateTime? from
    {
        get;
        set;
    }
    public DateTime? to
    {
        get;
        set;
    }
}
