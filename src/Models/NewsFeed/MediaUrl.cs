/*
 * Pairs a dashboard link's URL with a name to show for it.
 */
namespace Jetty_Mobile.Models.NewsFeed;

public class MediaUrl
{
    public string? url
    {
        get;
        set;
    }
    public string? name
    {
        get;
        set;
    }
}
