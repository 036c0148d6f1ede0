/*
 * Drives the talking-point screens of the app through a scripted Phone from the shared App
 * fixture, and checks each result in two places: the screen text that every Phone.Execute call
 * returns, and the server's REST API. OpenList gives each test a fresh, logged-in phone on the
 * Talking Points list. Create returns the list screen, RowOf finds a row number in such a screen,
 * and ServerSearch with Title reads back what the server stored. Each test puts a unique word in
 * its titles so that a server search finds only its own items, and it stops its phone at the end.
 * Tests that change static app settings restore them in finally blocks.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// Talking points: browse by category, search, open and edit, create, delete, share — through the phone against the server.
[Collection("App")]
public class TalkingPointTests(AppFixture app)
{
    private Phone OpenList()
    {
        // The caller owns the returned phone and must Stop it at the end of its test. Nothing here
        // stops it when an assertion fails first.
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        phone.Execute("tap Talking Points");
        return phone;
    }

    // Creates a talking point in the selected category (Budget) through the Add page; returns the list screen.
    private static string Create(Phone phone, string title, string body)
    {
        // The title is typed before Save because a blank title is refused with a message, as
        // EmptyTitleIsRefusedWithTheAppsMessage checks. Without it, Create would not return to the
        // list. The body is passed as raw HTML for the Quill editor.
        phone.Execute("tap Add");
        phone.Execute("type TalkingPointTitleEditor " + title);
        phone.Execute("type QuillEditor " + body);
        return phone.Execute("tap save_icon_android");
    }

    // The server as another client of the site sees it (jane's token).
    private async Task<HttpClient> Server()
    {
        // Gets a JWT from the jwt-auth token endpoint and sets it as the Bearer header for every
        // later request on this client. The caller disposes the client.
        var http = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true });
        var login = await http.PostAsJsonAsync($"https://{app.Domain}/wp-json/jwt-auth/v1/token", new { username = "jane", password = "jetty-pass-1" });
        // GetProperty throws KeyNotFoundException when the login response has no token field, so a
        // failed login fails here and not at a later request.
        var token = (await login.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("token").GetString();
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return http;
    }

    // What the server holds: the talking points whose text matches the search.
    private async Task<JsonElement[]> ServerSearch(string search)
    {
        using var http = await Server();
        // context=edit asks for the raw title and content that Title and the tests read.
        // per_page=100 returns up to 100 matches in one page. The search word is URL-escaped so
        // spaces and symbols survive.
        return await http.GetFromJsonAsync<JsonElement[]>($"https://{app.Domain}/wp-json/jetty/vbeta1/talkingpoints?context=edit&per_page=100&search={Uri.EscapeDataString(search)}");
    }

    // The list row number that shows the title.
    private static string RowOf(string screen, string title)
    {
        // Keeps only row markers such as "[2]" and label lines, so the last marker before the
        // title's label is that label's row. For example, with [1], Label "A", [2], Label "TP x",
        // FindIndex gives 3, Take(3) ends at [2], and the method returns "2".
        var lines = screen.Split("\n").Where(l => l.Trim().StartsWith('[') || l.Contains("Label \"")).ToList();
        // If the title is not on screen, FindIndex gives -1, Take yields nothing, and Last throws
        // InvalidOperationException.
        return lines.Take(lines.FindIndex(l => l.Contains($"\"{title}\""))).Last(l => l.Trim().StartsWith('[')).Trim().Trim('[', ']');
    }

    /// <summary>
    /// Reads title.raw, so pass it elements fetched by ServerSearch, which asks for context=edit.
    /// </summary>
    private static string Title(JsonElement tp) => tp.GetProperty("title").GetProperty("raw").GetString();

    [Fact]
    public void BrowseShowsTheTalkingPointsOfThePickedCategories()
    {
        var phone = OpenList();
        // Picker indices are positions in the seeded category lists. Top-level 3 is asserted to be
        // Transportation, whose sub picker then offers "(2) Road Works".
        var screen = phone.Execute("pick TopLevelCategoryPicker 3");
        Assert.Contains("picked \"Transportation\"", screen);
        Assert.Contains("(2) Road Works", screen);
        // Narrowing to the sub-category keeps its item and hides the items of other top-level
        // categories.
        screen = phone.Execute("pick SubLevelCategoryPicker 2");
        Assert.Contains("Main Street resurfacing", screen);
        Assert.DoesNotContain("Police staffing", screen);
        // Picking another top level replaces the list, so the Transportation item is gone.
        screen = phone.Execute("pick TopLevelCategoryPicker 2");
        Assert.Contains("Police staffing", screen);
        Assert.DoesNotContain("Main Street resurfacing", screen);
        phone.Stop();
    }

    [Fact]
    public void SearchNarrowsTheListAndClearingShowsAllAgain()
    {
        var phone = OpenList();
        phone.Execute("type AutoSearchBar capital projects");
        var screen = phone.Execute("enter AutoSearchBar");
        Assert.Contains("Capital projects are funded", screen);
        Assert.DoesNotContain("Property tax rate stays flat", screen);
        // Typing with no text clears the bar. Entering an empty search brings the full list back.
        phone.Execute("type AutoSearchBar");
        screen = phone.Execute("enter AutoSearchBar");
        Assert.Contains("Property tax rate stays flat", screen);
        phone.Stop();
    }

    [Fact]
    public async Task CreateStoresTitleBodyAndCategoryOnTheServer()
    {
        var phone = OpenList();
        // The list shows the body's text, while the server keeps the HTML under content.raw.
        var screen = Create(phone, "TP created 7f3a", "<p>Body of 7f3a</p>");
        Assert.Contains("== MauiTalkingPointList", screen);
        Assert.Contains("\"TP created 7f3a\"", screen);
        Assert.Contains("Body of 7f3a", screen);
        // Assert.Single fails if the unique word matches zero or several stored items.
        var stored = Assert.Single(await ServerSearch("7f3a"));
        Assert.Equal("TP created 7f3a", Title(stored));
        Assert.Contains("Body of 7f3a", stored.GetProperty("content").GetProperty("raw").GetString());
        // Exactly one category id must be stored, and it must be 20, the value this test expects
        // for the category selected when Add was tapped.
        Assert.Equal(20, Assert.Single(stored.GetProperty("talking_points_category").EnumerateArray()).GetInt32());
        phone.Stop();
    }

    [Fact]
    public async Task EditTitleSavesToTheServerAndTheList()
    {
        var phone = OpenList();
        var list = Create(phone, "TP edit 91bc", "<p>Kept body 91bc</p>");
        // The row is read from the screen that Create returned, so the new item is opened wherever
        // it lands in the list.
        phone.Execute("pick ItemListView " + RowOf(list, "TP edit 91bc"));
        var screen = phone.Execute("type TalkingPointTitleEditor TP edited 91bc");
        // The save icon is checked right after typing, as the sign that the page registered an
        // unsaved change.
        Assert.Contains("[save_icon_android]", screen);
        phone.Execute("tap save_icon_android");
        // Back returns to the list, whose row must already show the new title.
        screen = phone.Execute("back");
        Assert.Contains("\"TP edited 91bc\"", screen);
        var stored = Assert.Single(await ServerSearch("91bc"));
        Assert.Equal("TP edited 91bc", Title(stored));
        Assert.Contains("Kept body 91bc", stored.GetProperty("content").GetProperty("raw").GetString());
        phone.Stop();
    }

    [Fact]
    public async Task EmptyTitleIsRefusedWithTheAppsMessage()
    {
        var phone = OpenList();
        var list = Create(phone, "TP empty 5d20", "<p>Body 5d20</p>");
        phone.Execute("pick ItemListView " + RowOf(list, "TP empty 5d20"));
        // Typing with no text clears the title editor.
        phone.Execute("type TalkingPointTitleEditor");
        var screen = phone.Execute("tap save_icon_android");
        // The comparison ignores case, so only the message's words matter.
        Assert.Contains("Title is required", screen, StringComparison.OrdinalIgnoreCase);
        // The message is dismissed before the server check. The stored title must still be the
        // original one.
        phone.Execute("answer Ok");
        Assert.Equal("TP empty 5d20", Title(Assert.Single(await ServerSearch("5d20"))));
        phone.Stop();
    }

    [Fact]
    public async Task DeleteRemovesTheSwipedRowFromServerAndList()
    {
        var phone = OpenList();
        // Two items share the word c4e1, so the server check proves that only the swiped one was
        // deleted.
        Create(phone, "TP keep c4e1", "<p>c4e1 keep</p>");
        var screen = Create(phone, "TP gone c4e1", "<p>c4e1 gone</p>");
        phone.Execute($"swipe ItemListView {RowOf(screen, "TP gone c4e1")} Delete");
        // Delete asks for confirmation, and the row disappears only after Yes.
        screen = phone.Execute("tap Yes");
        Assert.DoesNotContain("TP gone c4e1", screen);
        Assert.Contains("TP keep c4e1", screen);
        Assert.Equal("TP keep c4e1", Title(Assert.Single(await ServerSearch("c4e1"))));
        phone.Stop();
    }

    [Fact]
    public void ShareSendsTitleAndTextBySwipeOrPressAndHold()
    {
        var phone = OpenList();
        phone.Execute("pick TopLevelCategoryPicker 2");
        // Row 1 under top-level 2 is Police staffing. The share request carries "Share " plus the
        // title, then the body's plain text.
        var screen = phone.Execute("swipe ItemListView 1 Share");
        Assert.Contains("device: Share.Request \"Share Police staffing\" Twelve new officers join the force this spring.", screen);
        phone.Execute("pick TopLevelCategoryPicker 1");
        screen = phone.Execute("hold Property tax rate stays flat");   // press and hold a row: the same share
        Assert.Contains("device: Share.Request \"Share Property tax rate stays flat\"", screen);
        phone.Stop();
    }

    [Fact]
    public async Task CategoriesAreAddedCreatedAndRemovedOnTheDetailPage()
    {
        var phone = OpenList();
        var list = Create(phone, "TP categories 2b7e", "<p>Body 2b7e</p>");
        phone.Execute("pick ItemListView " + RowOf(list, "TP categories 2b7e"));
        // EntryPicker opens the category popup, and add_icon_android opens its new-category form.
        phone.Execute("tap EntryPicker");
        phone.Execute("tap add_icon_android");
        phone.Execute("type CategoryText Parks 2b7e");
        // The parent picked here is what the final server check reads back as the term's parent.
        phone.Execute("pick ParentCategory 3");
        var screen = phone.Execute("tap Ok");
        // The new category shows with the ◦ marker that sub-categories carry in this popup;
        // top-level ones such as Public Safety show •.
        Assert.Contains("◦ Parks 2b7e", screen);
        // Searching the popup for Road hides the other categories, so row 1 is Road Works.
        phone.Execute("type AutoSearchBar Road");
        screen = phone.Execute("enter AutoSearchBar");
        Assert.DoesNotContain("Budget", screen);
        screen = phone.Execute("pick ItemListView 1");
        Assert.Contains("JettyLabel \"Road Works\"", screen);
        phone.Execute("tap round_delete");                    // Budget, the one it had
        phone.Execute("tap Yes");
        phone.Execute("tap round_delete");                    // Road Works, the one just added
        screen = phone.Execute("tap Yes");
        Assert.DoesNotContain("Road Works", screen);
        phone.Execute("tap EntryPicker");
        // "show" renders the open popup. The indented title matches its label line exactly, so
        // RowOf finds the new sub-category's row.
        screen = phone.Execute("pick ItemListView " + RowOf(phone.Execute("show"), "    ◦ Parks 2b7e"));
        Assert.Contains("JettyLabel \"Parks 2b7e\"", screen);
        phone.Execute("tap save_icon_android");
        // After removing both earlier categories and picking the new one, the server must hold
        // that single category.
        var stored = Assert.Single(await ServerSearch("2b7e"));
        var category = Assert.Single(stored.GetProperty("talking_points_category").EnumerateArray()).GetInt32();
        using var http = await Server();
        // The taxonomy endpoint lists the category terms. The one whose id matches must carry the
        // typed name and the parent chosen in the form.
        var terms = await http.GetFromJsonAsync<JsonElement[]>($"https://{app.Domain}/wp-json/wp/v2/talking_points_category?per_page=100");
        var term = Assert.Single(terms, t => t.GetProperty("id").GetInt32() == category);
        Assert.Equal("Parks 2b7e", term.GetProperty("name").GetString());
        Assert.Equal(21, term.GetProperty("parent").GetInt32());
        phone.Stop();
    }

    // Refreshing the category popup without a connection keeps the stored categories.
    [Fact]
    public void CategoryPopupRefreshedWithoutConnectionKeepsTheCategories()
    {
        var phone = OpenList();
        phone.Execute("tap Add");
        phone.Execute("tap EntryPicker");
        // AppSettings.CurrentDomain is static app state that other tests rely on, so it is
        // restored in finally even if the refresh throws.
        var domain = Jetty_Mobile.Helpers.Settings.AppSettings.CurrentDomain;
        // Points the app at port 1 on localhost, where its requests are expected to find no
        // server.
        Jetty_Mobile.Helpers.Settings.AppSettings.CurrentDomain = "localhost:1/jetty.site";
        string screen;
        try
        {
            screen = phone.Execute("refresh ItemListView");
        }
        finally
        {
            Jetty_Mobile.Helpers.Settings.AppSettings.CurrentDomain = domain;
        }
        // The popup must still be open and still list categories, which now come from local
        // storage.
        Assert.Contains("== MauiTPCategoryPopup", screen);
        Assert.Contains("• Public Safety", screen);
        phone.Execute("tap back_icon_android");
        phone.Stop();
    }

    // Cancel tapped while Ok still saves a new category: the popup takes the first answer and closes once, with no error.
    [Fact]
    public void CategoryAddPopupTakesTheFirstAnswerOnly()
    {
        var phone = OpenList();
        phone.Execute("tap Add");
        phone.Execute("tap EntryPicker");
        phone.Execute("tap add_icon_android");
        phone.Execute("type CategoryText Parks 8c5e");
        // Walks the visual tree depth-first, yielding each element and then all its descendants,
        // to find the new-category form's buttons.
        IEnumerable<object> All(object e) => new[] { e }.Concat(e is Microsoft.Maui.IVisualTreeElement t ? t.GetVisualChildren().SelectMany(All) : []);
        var buttons = All(phone.CurrentPage).OfType<Microsoft.Maui.Controls.Button>().ToList();
        var errors = new StringWriter();
        var stderr = Console.Error;
        // Captures stderr so the assertion below can look for the "[app exception]" marker in it.
        Console.SetError(errors);
        string screen;
        try
        {
            // Both clicks run in one main-thread callback, so Cancel arrives while Ok's save is
            // still underway.
            Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
            {
                buttons.Single(b => b.Text == "Ok").SendClicked();
                buttons.Single(b => b.Text == "Cancel").SendClicked();
            });
            screen = phone.Execute("show");
        }
        finally
        {
            Console.SetError(stderr);
            lock (app.Store.Sync)
                app.Store.Terms.RemoveAll(t => t.Name == "Parks 8c5e");   // the other tests pick categories by their place
        }
        Assert.DoesNotContain("[app exception]", errors.ToString());
        // After the first answer, the add form closes and the category popup stays.
        Assert.Contains("== MauiTPCategoryPopup", screen);
        phone.Execute("tap back_icon_android");
        phone.Stop();
    }

    // A sub list deletes the talking point it is given, whichever row is selected.
    [Fact]
    public async Task SubListDeletesTheGivenTalkingPoint()
    {
        var phone = OpenList();
        Create(phone, "TP selected 6d1a", "<p>6d1a selected</p>");
        Create(phone, "TP deleted 6d1a", "<p>6d1a deleted</p>");
        // Maps each title to its server id. ToDictionary would throw if two stored items shared a
        // title.
        var ids = (await ServerSearch("6d1a")).ToDictionary(Title, tp => tp.GetProperty("id").GetInt32());
        // The view model is driven directly, without a page.
        var viewModel = new Jetty_Mobile.ViewModels.TalkingPoints.TalkingPointSubListPageViewModel();
        // The selected item and the item passed to DeleteItem differ on purpose. The server check
        // proves that the given one is deleted and the selected one is kept.
        viewModel.SetSelectedItem(new Jetty_Mobile.Models.TalkingPoints.TalkingPointModel { id = ids["TP selected 6d1a"] });
        Assert.True(await viewModel.DeleteItem(new Jetty_Mobile.Models.TalkingPoints.TalkingPointModel { id = ids["TP deleted 6d1a"] }));
        Assert.Equal("TP selected 6d1a", Title(Assert.Single(await ServerSearch("6d1a"))));
        phone.Stop();
    }

    [Fact]
    public void PickedTalkingPointIsAppendedToARichTextEditor()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        // The popup is reached from a rich-text editor, here a new template's, not from the
        // Talking Points list.
        phone.Execute("tap Templates");
        phone.Execute("tap Add");
        phone.Execute("type QuillEditor <p>Dear editor,</p>");
        var screen = phone.Execute("tap Talking Point");
        Assert.Contains("== MauiTalkingPointPopup", screen);
        screen = phone.Execute("pick TopLevelCategoryPicker 2");
        // The row is read from the popup screen that the category pick returned.
        screen = phone.Execute("pick ItemListView " + RowOf(screen, "Police staffing"));
        Assert.Contains("== TemplateDetailPage", screen);
        // The picked item's text is appended right after the existing HTML, with no paragraph
        // wrapped around it.
        Assert.Contains("HybridWebView #QuillEditor \"<p>Dear editor,</p>Twelve new officers join the force this spring.\"", screen);
        phone.Stop();
    }

    // The list loads 100 talking points first (the server's order: menu_order), the Load More button the rest;
    // pulling the list down brings in what the server gained meanwhile.
    [Fact]
    public async Task PullToRefreshAndLoadMoreBringInTheServersOtherItems()
    {
        var phone = OpenList();
        phone.Execute("pick TopLevelCategoryPicker 2");
        using var http = await Server();
        // Posts 100 items with menu_order 1000 to 1099, all in the category id this test uses.
        // With Police staffing ordered first, a page of 100 holds Bulk 000 to 098, which is why
        // 099 is absent until Load More.
        for (var i = 0; i < 100; i++)
            (await http.PostAsJsonAsync($"https://{app.Domain}/wp-json/jetty/vbeta1/talkingpoints",
                new { title = $"Bulk e05d {i:000}", content = "bulk", status = "publish", menu_order = 1000 + i, talking_points_category = new[] { 23 } })).EnsureSuccessStatusCode();
        // Pull-to-refresh reloads from the server and picks up the new items while the list stays
        // open.
        var screen = phone.Execute("refresh ItemListView");
        Assert.Contains("Police staffing", screen);
        Assert.Contains("Bulk e05d 000", screen);
        Assert.DoesNotContain("Bulk e05d 099", screen);
        screen = phone.Execute("tap Load More Items");
        Assert.Contains("Bulk e05d 099", screen);
        // Load More must add only the rest, without repeating earlier rows such as Police
        // staffing.
        Assert.Single(screen.Split("\n"), l => l.Contains("\"Police staffing\""));
        phone.Stop();
    }

    // Unsaved changes: leaving asks (auto-save off); with auto-save on (My Account's setting) Undo takes its place.
    [Fact]
    public async Task LeavingWithUnsavedChangesAsksAndUndoRestores()
    {
        var phone = OpenList();
        var list = Create(phone, "TP unsaved 3a9f", "<p>Body 3a9f</p>");
        phone.Execute("pick ItemListView " + RowOf(list, "TP unsaved 3a9f"));
        phone.Execute("type TalkingPointTitleEditor TP not kept 3a9f");
        // With auto-save off, leaving with a changed title opens the save prompt.
        var screen = phone.Execute("back");
        Assert.Contains("== SaveChangesPopup", screen);
        // No discards the change, so both the list and the server keep the old title.
        screen = phone.Execute("tap No");
        Assert.Contains("== MauiTalkingPointList", screen);
        Assert.Contains("\"TP unsaved 3a9f\"", screen);
        Assert.Equal("TP unsaved 3a9f", Title(Assert.Single(await ServerSearch("3a9f"))));

        // AutoSaveChanges is static and read by every page, so finally turns it off again.
        Jetty_Mobile.Helpers.Settings.AppSettings.AutoSaveChanges = true;
        try
        {
            phone.Execute("pick ItemListView " + RowOf(screen, "TP unsaved 3a9f"));
            screen = phone.Execute("type TalkingPointTitleEditor TP undone 3a9f");
            Assert.Contains("[undo_icon_android]", screen);
            Assert.DoesNotContain("[save_icon_android]", screen);
            phone.Execute("tap undo_icon_android");
            // Yes confirms the undo, and the editor shows the last saved title again.
            screen = phone.Execute("tap Yes");
            Assert.Contains("#TalkingPointTitleEditor \"TP unsaved 3a9f\"", screen);
        }
        finally
        {
            Jetty_Mobile.Helpers.Settings.AppSettings.AutoSaveChanges = false;
        }
        phone.Stop();
    }
}
