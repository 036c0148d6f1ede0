/*
 * UI tests for the Plans & Guides list. They seed and inspect the in-process server's app.Store
 * directly instead of going over REST. Each read or change of the store is made while holding
 * app.Store.Sync, the store's own lock object. Some tests change or remove a plan after the phone
 * has listed it, to show what the app does when the server copy differs from the row.
 */
using System.Text.RegularExpressions;
using JettyServer;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// Plans and guides (list, open, delete, share) against the replacement server.
[Collection("App")]
public class PlansAndGuidesTests(AppFixture app)
{
    /// <summary>
    /// The helper returns a phone that is started, logged in and on the list page, whose header the
    /// assertion checks. The caller must stop the phone.
    /// </summary>
    private Phone OpenList()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        Assert.StartsWith("== PlansAndGuidesListPage \"Plans & Guides\"", phone.Execute("tap Plans & Guides"));
        return phone;
    }

    // A plan of this test's own, straight into the server's data.
    private PostItem AddPlan(string title, string description)
    {
        lock (app.Store.Sync)
        {
            // The type is taken from PlansAndGuidesRoutes.Definition so that the post counts as a
            // plan.
            var plan = new PostItem { Id = app.Store.NewPostId(), Type = PlansAndGuidesRoutes.Definition.Type, Title = title, Content = description };
            app.Store.AddPost(plan);
            return plan;
        }
    }

    private bool OnServer(string title)
    {
        lock (app.Store.Sync)
        {
            // The match is on type and title, so each test uses a title of its own.
            return app.Store.Posts.Any(p => p.Type == PlansAndGuidesRoutes.Definition.Type && p.Title == title);
        }
    }

    /// <summary>
    /// The helper finds the bracketed row index of the label equal to the title. Regex.Escape makes
    /// characters such as &amp; match literally, and the result is empty if the title isn't on the
    /// screen.
    /// </summary>
    private static string Row(string screen, string title) =>
        Regex.Match(screen, @"\[(\d+)\]\s+Label """ + Regex.Escape(title) + @"""").Groups[1].Value;

    [Fact]
    public void List_OpensFromMainAndSideMenus_ShowsTheSitesPlans_Searchable()
    {
        var phone = OpenList();
        var screen = phone.Execute("show");
        // These plans are already in the server's data before any test adds one.
        Assert.Contains("Label \"Crisis Communication Plan\"", screen);
        Assert.Contains("Label \"Media Relations Guide\"", screen);

        // "snow" should keep Snow Season Plan and filter out Crisis Communication Plan.
        phone.Execute("type AutoSearchBar snow");
        screen = phone.Execute("enter AutoSearchBar");
        Assert.Contains("Label \"Snow Season Plan\"", screen);
        Assert.DoesNotContain("Crisis Communication Plan", screen);

        var menu = phone.Execute("tap menu");
        // The side menu opens the same page, found through its "Plans & Guides" row.
        var row = Regex.Match(menu, @"\[(\d+)\]\s+JettyLabel ""Plans & Guides""").Groups[1].Value;
        screen = phone.Execute("pick MenuList " + row);
        Assert.StartsWith("== PlansAndGuidesListPage \"Plans & Guides\"", screen);
        Assert.Contains("Label \"Crisis Communication Plan\"", screen);
        phone.Stop();
    }

    [Fact]
    public void Open_ShowsTitleAndDescriptionAsTheServerHasThem()
    {
        var plan = AddPlan("Open Test Plan", "Listed description.");
        var phone = OpenList();
        var screen = phone.Execute("show");
        lock (app.Store.Sync)
        {
            // The description is changed only after the list has been shown. The detail page
            // showing the new text proves that opening a plan reads it again from the server.
            plan.Content = "Description read on opening.";
        }

        screen = phone.Execute("pick PlanList " + Row(screen, "Open Test Plan"));
        Assert.StartsWith("== PlansDetailPage", screen);
        Assert.Contains("JettyLabel \"Open Test Plan\"", screen);
        Assert.Contains("JettyLabel \"Description read on opening.\"", screen);
        phone.Stop();
    }

    [Fact]
    public void Delete_AfterConfirm_GoneFromServerAndList_NoKeepsIt()
    {
        AddPlan("Delete Test Plan", "To be deleted.");
        var phone = OpenList();
        var screen = phone.Execute("show");
        // The row index is looked up on the current screen each time, because the rows can shift.
        screen = phone.Execute($"swipe PlanList {Row(screen, "Delete Test Plan")} icon_delete_50black");
        Assert.Contains("Are you sure you want to delete this item?", screen);
        screen = phone.Execute("tap No");
        Assert.Contains("Label \"Delete Test Plan\"", screen);
        Assert.True(OnServer("Delete Test Plan"));

        // This reuses the screen returned by "tap No", where the plan is still listed.
        phone.Execute($"swipe PlanList {Row(screen, "Delete Test Plan")} icon_delete_50black");
        screen = phone.Execute("tap Yes");
        Assert.DoesNotContain("Delete Test Plan", screen);
        Assert.False(OnServer("Delete Test Plan"));
        phone.Stop();
    }

    [Fact]
    public void Delete_OfAPlanAlreadyGoneFromTheServer_ShowsTheErrorAndKeepsTheRow()
    {
        var plan = AddPlan("Already Gone Plan", "Deleted elsewhere.");
        var phone = OpenList();
        var screen = phone.Execute("show");
        lock (app.Store.Sync)
        {
            // The plan is removed from the server after the list shows it, so the confirmed delete
            // fails. The test expects the server's error code and message in the alert and the row
            // to stay.
            app.Store.Posts.Remove(plan);
        }

        phone.Execute($"swipe PlanList {Row(screen, "Already Gone Plan")} icon_delete_50black");
        screen = phone.Execute("tap Yes");
        Assert.Contains("ALERT: \"Error delete items rest_post_invalid_id\" Error deleting item Invalid post ID.", screen);
        screen = phone.Execute("answer Ok");
        Assert.Contains("Label \"Already Gone Plan\"", screen);
        phone.Stop();
    }

    [Fact]
    public void Share_SendsTitleAndDescriptionToTheShareSheet()
    {
        var phone = OpenList();
        var screen = phone.Execute("show");
        // This captures the title of row [1]. The expected share text is "title: description",
        // with the description read from the store.
        var first = Regex.Match(screen, @"\[1\]\s+Label ""([^""]*)""").Groups[1].Value;
        string description;
        lock (app.Store.Sync)
        {
            description = app.Store.Posts.First(p => p.Type == PlansAndGuidesRoutes.Definition.Type && p.Title == first).Content;
        }

        screen = phone.Execute("tap share_icon_blue");
        Assert.Contains($"device: Share.Request \"Share\" {first}: {description}", screen);
        phone.Stop();
    }
}
