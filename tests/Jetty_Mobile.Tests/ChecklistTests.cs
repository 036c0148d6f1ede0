/*
 * Drives the app through the scripted phone host against the shared replacement server. Each test
 * builds a fresh phone, logs in, opens Checklists and asserts on the text dump that each Execute
 * command returns. Tests that check what was persisted call the server directly through Rest,
 * which first gets a bearer token from the JWT endpoint and then calls a WordPress REST route.
 * Walk finds controls in the current page for actions the host has no command for. The tests that
 * change a task's stored state set it back at their end, because every test in the App collection
 * shares one server.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// Checklists from the server, their tasks, ticking a task, search and refresh, opening and sharing a checklist.
[Collection("App")]
public class ChecklistTests(AppFixture app)
{
    [Fact]
    public void ListsChecklists_ShowsTheFirstOnesTasksInOrder_PickingAnotherShowsItsTasks()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        var screen = phone.Execute("tap Checklists");
        // Opening Checklists picks the first checklist by itself, so its tasks are on screen
        // without a pick command.
        Assert.Contains("picked \"Storm response\"", screen);
        Assert.Contains("(2) New hire onboarding", screen);
        // Both tasks belong to the first checklist; comparing their positions in the dump checks
        // that the first task is listed above the second.
        Assert.True(screen.IndexOf("Call the duty officer.") < screen.IndexOf("Use the emergency press release template."));

        screen = phone.Execute("pick JettyPicker 2");
        Assert.Contains("picked \"New hire onboarding\"", screen);
        Assert.DoesNotContain("Call the duty officer.", screen);
        // Splitting on the ticked-checkbox text gives one more piece than there are matches, so
        // after the ItemListView marker "a [x] b [x] c" gives 3 pieces, which means exactly 2
        // ticked tasks in that list.
        Assert.Equal(2, screen[screen.IndexOf("ListView #ItemListView")..].Split("JettyCheckbox [x]").Length - 1);
        phone.Stop();
    }

    [Fact]
    public void OpenAChecklist_ShareOneByPressAndHold()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        phone.Execute("tap Checklists");
        // Picking the second row of the checklist list opens its detail page, which the dump shows
        // as the new top page.
        var screen = phone.Execute("pick ChecklistListView 2");
        Assert.StartsWith("== ChecklistDetailPage", screen);
        Assert.Contains("Under Construction", screen);

        phone.Execute("back");
        // "hold" imitates a press and hold on the row with that text; the host logs the share call
        // as a "device:" line instead of opening a share sheet.
        screen = phone.Execute("hold Storm response");
        Assert.Contains("device: Share.Request \"Share Storm response\"", screen);
        phone.Stop();
    }

    [Fact]
    public void TickAndUntickATask_TheServerStoresIt_ReopeningShowsIt()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        phone.Execute("tap Checklists");
        var screen = phone.Execute("tap Use the emergency press release template.");
        // In the dump the label is indented under the checkbox of the same row, so this pattern
        // ties the tick to that task rather than to any checkbox.
        Assert.Contains("JettyCheckbox [x]\n      JettyLabel \"Use the emergency", screen);
        // Checks the flag the server stored for the tapped task, not what the app shows.
        Assert.True(TaskIsCompleted(611));

        phone.Execute("back");
        // Leaving and reopening Checklists reloads from the server, so the tick must come back
        // from the stored state.
        screen = phone.Execute("tap Checklists");
        Assert.Contains("JettyCheckbox [x]\n      JettyLabel \"Use the emergency", screen);

        // Tapping the task again unticks it, which also returns the shared server data to its
        // seeded state for later tests.
        phone.Execute("tap Use the emergency press release template.");
        Assert.False(TaskIsCompleted(611));
        phone.Stop();
    }

    [Fact]
    public void SearchNarrowsTheChecklists_NoMatchShowsNoTasks_PullToRefreshReloads()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        phone.Execute("tap Checklists");
        // "type" only fills the search bar; "enter" submits it. The upper-case query still finds
        // "New hire onboarding".
        phone.Execute("type AutoSearchBar HIRE");
        var screen = phone.Execute("enter AutoSearchBar");
        Assert.Contains("picked \"New hire onboarding\"", screen);
        Assert.DoesNotContain("Storm response", screen);

        phone.Execute("type AutoSearchBar nothing like it");
        screen = phone.Execute("enter AutoSearchBar");
        // With no matching checklist, nothing is picked and the task list holds no checkboxes at
        // all.
        Assert.Contains("nothing picked", screen);
        Assert.DoesNotContain("JettyCheckbox", screen);

        // "type" with no text clears the bar, and submitting an empty search brings back the full
        // list with the first checklist picked.
        phone.Execute("type AutoSearchBar");
        Assert.Contains("picked \"Storm response\"", phone.Execute("enter AutoSearchBar"));
        // Completes a task on the server behind the app's back, so only a reload can make its tick
        // appear.
        Rest(app, HttpMethod.Post, "jetty/vbeta1/tasks/612", "{\"isCompleted\":true}");
        screen = PullToRefresh(phone, "ItemListView");
        Assert.Contains("JettyCheckbox [x]\n      JettyLabel \"Share the first update on every channel.\" (tap)", screen);
        // Resets the task so that other tests see it unticked again.
        Rest(app, HttpMethod.Post, "jetty/vbeta1/tasks/612", "{\"isCompleted\":false}");
        phone.Stop();
    }

    // The host has no pull gesture: the list starts its refresh as the pull would, on the UI loop.
    internal static string PullToRefresh(Phone phone, string listName)
    {
        // Single throws if the page has no ListView with that StyleId or more than one.
        var list = Walk(phone.CurrentPage).OfType<ListView>().Single(l => l.StyleId == listName);
        // The refresh is queued on the UI loop like any change to app controls; the "show" command
        // that follows returns the dump after it.
        MainThread.BeginInvokeOnMainThread(list.BeginRefresh);
        return phone.Execute("show");
    }

    /// <summary>
    /// Visits every element depth-first, hidden ones included, unlike AppFixture.Walk, which skips
    /// invisible elements.
    /// </summary>
    private static IEnumerable<object> Walk(object element) =>
        new[] { element }.Concat(element is IVisualTreeElement tree ? tree.GetVisualChildren().SelectMany(Walk) : []);

    /// <summary>
    /// Reads all tasks of checklist 600 from the server and picks one by id; Single throws if that
    /// id is missing or appears twice.
    /// </summary>
    private bool TaskIsCompleted(int id) =>
        Rest(app, HttpMethod.Get, "jetty/vbeta1/tasks?checklist=600").AsArray().Single(t => (int)t["id"] == id)["isCompleted"].GetValue<bool>();

    // A call to the replacement server as the given user, outside the app (what the server now holds).
    internal static JsonNode Rest(AppFixture app, HttpMethod method, string route, string json = null, string user = "jane", string password = "jetty-pass-1") =>
        Task.Run(async () =>
        {
            using var http = new HttpClient();
            // Logs in with a multipart form holding username and password; the JSON response
            // carries the token used below.
            var login = await http.PostAsync($"https://{app.Domain}/wp-json/jwt-auth/v1/token",
                new MultipartFormDataContent { { new StringContent(user), "username" }, { new StringContent(password), "password" } });
            var request = new HttpRequestMessage(method, $"https://{app.Domain}/wp-json/{route}")
            {
                Content = json is null ? null : new StringContent(json, Encoding.UTF8, "application/json"),
            };
            // The token is sent as a Bearer header, so the route runs as that user.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", (string)JsonNode.Parse(await login.Content.ReadAsStringAsync())["token"]);
            // The response body is parsed as JSON whatever the status code; a body that is not
            // JSON throws here.
            return JsonNode.Parse(await (await http.SendAsync(request)).Content.ReadAsStringAsync());
        }).GetAwaiter().GetResult();
}
