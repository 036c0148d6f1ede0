/*
 * Tests the News Feed page of a simulated phone, which lists the media mentions held in the server
 * store for the site's profile. The first test adds 60 dated mentions to the shared store and
 * checks order, filtering, HTML escaping and paging through Load More, then removes them again.
 * The second test clears the site's media-monitor settings to get the premium message instead of a
 * list. Both put the store back in a finally block, since other tests use the same fixture.
 */
using System.Text.Json.Nodes;

namespace Jetty_Mobile.Tests;

// The news feed (the site's media-monitor settings, then the Notified listen API on the replacement server).
[Collection("App")]
public class NewsFeedTests
{
    private readonly AppFixture app;

    public NewsFeedTests(AppFixture app)
    {
        this.app = app;
    }

    [Fact]
    public void NewsFeed_ShowsTheProfilesMentionsNewestFirst_LoadMoreAddsTheNextPage()
    {
        // 60 older mentions of the site's profile 701: 64 in all, so a first page of 50 and a second of 14
        var older = Enumerable.Range(1, 60).Select(i => new JsonObject
        {
            ["externalId"] = $"feed-test-{i}", ["title"] = $"Feed test story {i:00}", ["description"] = "Older coverage of <b>the dam</b>.",
            ["author"] = "Feed Desk <desk@feed-test.example>", ["url"] = $"https://feed-test.example/{i}", ["searchProfileId"] = 701,
            ["mediaType"] = "Articles", ["sentiment"] = "neutral", ["published"] = new DateTime(2020, 1, 1).AddDays(-i).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"),
        }).ToList();
        // Added under the store lock, and removed in finally even when an assertion fails.
        lock (app.Store.Sync)
            app.Store.Mentions.AddRange(older);
        try
        {
            var phone = app.NewPhone();
            phone.Start();
            app.LogIn(phone);
            var screen = phone.Execute("tap News Feed");

            Assert.StartsWith("== NewsFeedPage \"News Feed\"", screen);
            // The fixture's three mentions must come first and in this order, each at a position
            // after the page heading.
            int concerts = screen.IndexOf("Park concerts return"), bus = screen.IndexOf("Why the bus changes matter"), council = screen.IndexOf("Council sets budget hearing");
            Assert.True(concerts > 0 && concerts < bus && bus < council, screen);
            // A mention without an image gets the "No Image" block in place of a picture.
            Assert.Contains("<div class='no-image'>No Image</div><div class='feed-body'><div class='feed-info'>Staff - ", screen);
            Assert.Contains("url(&quot;https://riverton-gazette.example/img/council.jpg&quot;)", screen);
            Assert.DoesNotContain("data-media-type='Twitter'", screen);     // the app doesn't ask for Twitter
            Assert.DoesNotContain("Neighbouring town news", screen);          // another site's profile
            // Page 1 holds 50 rows: the 4 newer mentions, then stories 01 to 46, since story i is
            // dated i days before 2020-01-01.
            Assert.Contains("Feed test story 46", screen);
            // The author and description are HTML-escaped, so their angle brackets show up as
            // text.
            Assert.Contains("<div class='feed-info'>Feed Desk &lt;desk@feed-test.example&gt; - ", screen);   // texts shown as text
            Assert.Contains("<div class='feed-description'>Older coverage of &lt;b&gt;the dam&lt;/b&gt;.</div>", screen);
            Assert.DoesNotContain("Feed test story 47", screen);
            Assert.Contains("Button \"Load More Items\"", screen);

            screen = phone.Execute("tap Load More Items");
            Assert.Contains("Feed test story 47", screen);
            Assert.Contains("Feed test story 60", screen);
            // "Feed test story 46" followed by "<" matches once, so the second page is appended
            // without repeating page 1.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "Feed test story 46<"));   // page 2, not page 1 again
            Assert.DoesNotContain("Button \"Load More Items\"", screen);
            phone.Stop();
        }
        finally
        {
            lock (app.Store.Sync)
                app.Store.Mentions.RemoveAll(older.Contains);
        }
    }

    [Fact]
    public void SiteWithoutMediaMonitoring_ShowsThePremiumMessageAndNoList()
    {
        JsonObject settings;
        lock (app.Store.Sync)
            (settings, app.Store.MediaMonitorSettings) = (app.Store.MediaMonitorSettings, null);
        try
        {
            var phone = app.NewPhone();
            phone.Start();
            app.LogIn(phone);
            var screen = phone.Execute("tap News Feed");

            Assert.Contains("Newsfeeds (Media Monitoring) is a Premium Feature. Please contact Jetty Support", screen);
            Assert.DoesNotContain("ItemListView", screen);
            Assert.DoesNotContain("Park concerts return", screen);
            phone.Stop();
        }
        finally
        {
            lock (app.Store.Sync)
                app.Store.MediaMonitorSettings = settings;
        }
    }
}
