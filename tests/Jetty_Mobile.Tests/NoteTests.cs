/*
 * UI tests for the Notes screens. Each test drives a simulated phone through text commands such as
 * tap, type, pick and back, and each command returns a dump of the screen that the assertions
 * search. What reached the server is checked separately over REST through ChecklistTests.Rest. A
 * user's own note is found by its title "user: Notes", and board notes are added as mark so that
 * jane, once logged in, sees them as other people's notes. AppSettings.AutoSaveChanges is static
 * state shared by every test in the "App" collection, so each test that turns it on turns it off
 * again in a finally block.
 */
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Jetty_Mobile.DeviceDB;
using Jetty_Mobile.Helpers.Settings;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// My note, the status board (the others' notes), opening and editing a note, deleting one.
[Collection("App")]
public class NoteTests(AppFixture app)
{
    [Fact]
    public void MyNote_ChangeAndSave_ReopeningShowsIt_UndoRestoresTheSavedText()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        // The GUID in "N" form is 32 hex digits with no hyphens. It makes the text unique, so the
        // assertions can't match a note left on the server by an earlier run.
        var text = $"<p>Pack the go-bag {Guid.NewGuid():N}</p>";
        phone.Execute("tap Notes");
        phone.Execute("type QuillEditor " + text);
        phone.Execute("tap save_icon_android");
        // MyNote ends in Single(), so this also fails unless jane has exactly one note titled
        // "jane: Notes".
        Assert.Contains(text, (string)MyNote("jane")["content"]["raw"]);
        phone.Execute("back");
        // Reopening the note must load the saved text into the editor, not leave it blank.
        Assert.Contains($"HybridWebView #QuillEditor \"{text}\"", phone.Execute("tap Notes"));

        try
        {   // Undo is offered when changes are saved automatically (My Account)
            var menu = phone.Execute("tap menu");
            // The regex captures the bracketed row index of the menu entry labelled "My Account".
            // The lazy optional group allows at most one line between the index line and the
            // label. If nothing matches, Groups[1] is an empty string and pick gets no index.
            phone.Execute("pick MenuList " + Regex.Match(menu, @"\[(\d+)\]\n(?:.*\n)??\s*JettyLabel ""My Account""").Groups[1].Value);
            // Checking for "(on)" after the tap means the test expects auto-save to start out off.
            Assert.Contains("(on)", phone.Execute("tap AutoSaveSwitch"));
            phone.Execute("tap menu");
            phone.Execute("pick MenuList 1");
            phone.Execute("tap Notes");
            // The undo icon is asserted on the screen returned by the edit itself, with auto-save
            // now on.
            Assert.Contains("[undo_icon_android]", phone.Execute("type QuillEditor <p>scribble</p>"));
            phone.Execute("tap undo_icon_android");
            // Confirming the undo puts the last saved text back in the editor, and the next line
            // shows that the server copy was never overwritten by the scribble.
            Assert.Contains($"HybridWebView #QuillEditor \"{text}\"", phone.Execute("tap Yes"));
            Assert.Contains(text, (string)MyNote("jane")["content"]["raw"]);
        }
        finally
        {
            // Both the stored per-user setting and the in-memory flag are reset. The switch
            // changed both, and resetting only one would leave auto-save on for later tests.
            LocalTables.UserSettings.SetAutoSave(AppSettings.UserID, false);
            AppSettings.AutoSaveChanges = false;
        }
        phone.Stop();
    }

    [Fact]
    public void MyNote_LeavingWithChanges_BackAsks_MenuNoDiscards_AutoSaveSaves()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        var word = Guid.NewGuid().ToString("N");
        phone.Execute("tap Notes");
        phone.Execute($"type QuillEditor <p>Kept {word}</p>");
        // Going back with unsaved text opens SaveChangesPopup. Cancel keeps the user on the note
        // list page, and a second back followed by Yes saves and goes to the main menu.
        Assert.Contains("== SaveChangesPopup", phone.Execute("back"));
        Assert.StartsWith("== MauiNoteList", phone.Execute("tap Cancel"));
        phone.Execute("back");
        Assert.StartsWith("== MauiMainMenu", phone.Execute("tap Yes"));
        Assert.Contains($"Kept {word}", (string)MyNote("jane")["content"]["raw"]);

        phone.Execute("tap Notes");
        phone.Execute($"type QuillEditor <p>Dropped {word}</p>");
        // The menu button asks in the same way. No discards the edit and opens the side menu, and
        // the following menu tap shows the editor again holding the "Kept" text rather than the
        // "Dropped" one.
        Assert.Contains("== SaveChangesPopup", phone.Execute("tap menu"));
        Assert.StartsWith("== MauiSideMenu", phone.Execute("tap No"));
        Assert.Contains($"HybridWebView #QuillEditor \"<p>Kept {word}</p>\"", phone.Execute("tap menu"));

        // Only the in-memory flag is switched here, so the finally block resets only that flag.
        AppSettings.AutoSaveChanges = true;
        try
        {
            phone.Execute($"type QuillEditor <p>Auto {word}</p>");
            // With auto-save on, back goes straight to the main menu without the popup, and the
            // text still reaches the server.
            Assert.StartsWith("== MauiMainMenu", phone.Execute("back"));
            Assert.Contains($"Auto {word}", (string)MyNote("jane")["content"]["raw"]);
        }
        finally
        {
            AppSettings.AutoSaveChanges = false;
        }
        phone.Stop();
    }

    [Fact]
    public void MyNote_IsCreatedOnTheServerWhenTheUserHasNone()
    {
        // This is the precondition: mark has no "mark: Notes" note, published or draft. The search
        // value is the URL-encoded form of "mark: Notes".
        Assert.Empty(ChecklistTests.Rest(app, HttpMethod.Get, "jetty/vbeta1/status_board?search=mark%3A+Notes&status=publish,draft").AsArray());
        var phone = app.NewPhone();
        phone.Start();
        // The test signs in as mark by hand instead of calling app.LogIn, so that the user opening
        // Notes is the one without a note.
        app.AddDomain(phone, app.Domain);
        phone.Execute("type UsernameEntry mark");
        phone.Execute("type PasswordEntry jetty-pass-2");
        phone.Execute("tap Continue");
        Assert.Contains("HybridWebView #QuillEditor", phone.Execute("tap Notes"));
        // Only opening Notes came between the empty search and this lookup, so that is what
        // created the note with this title on the server.
        Assert.Equal("mark: Notes", (string)MyNote("mark", "jetty-pass-2")["title"]["raw"]);
        phone.Stop();
    }

    [Fact]
    public void StatusBoard_ShowsTheOthersPublishedAndDraftNotesNotMine_SearchAndPullToRefresh()
    {
        var word = Guid.NewGuid().ToString("N");
        // Both notes are added as mark, one published and one draft, so the board must list both
        // statuses.
        AddNote($"Board {word} published", "publish");
        AddNote($"Board {word} draft", "draft");
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        phone.Execute("tap Notes");
        // Tab 2 of noteTabView is the board. It must show the other user's notes but neither
        // jane's own note nor an editor.
        var screen = phone.Execute("pick noteTabView 2");
        Assert.Contains($"Label \"Board {word} published\"", screen);
        Assert.Contains($"Label \"Board {word} draft\"", screen);
        Assert.DoesNotContain("jane: Notes", screen);
        Assert.DoesNotContain("HybridWebView", screen);

        phone.Execute("type AutoSearchBar " + word);
        screen = phone.Execute("enter AutoSearchBar");
        // The screen is sliced from the last "== MauiNoteList" so that only the latest list dump
        // is counted. The search should leave exactly the two notes carrying this word.
        Assert.Equal(2, Regex.Matches(screen[screen.LastIndexOf("== MauiNoteList")..], @"SwipeView swipe").Count);

        AddNote($"Board {word} later", "publish");
        // A note added after the search appears only after the pull-to-refresh, taking the count
        // to 3.
        screen = ChecklistTests.PullToRefresh(phone, "ItemListView");
        Assert.Contains($"Label \"Board {word} later\"", screen);
        Assert.Equal(3, Regex.Matches(screen, @"SwipeView swipe").Count);
        phone.Stop();
    }

    [Fact]
    public void StatusBoard_LoadMoreAtTheEndAddsTheNextPage()
    {
        var word = Guid.NewGuid().ToString("N");
        // 101 matching notes are one more than the 100 rows the first page is expected to show.
        // Loading more should add the last one and then hide the "Load More Items" button.
        for (int i = 1; i <= 101; i++)
            AddNote($"Bulk {word} {i}", "publish");
        var phone = SearchBoard(word);
        var screen = phone.Execute("show");
        Assert.Equal(100, Regex.Matches(screen, @"SwipeView swipe").Count);
        Assert.Contains("\"Load More Items\"", screen);

        screen = phone.Execute("tap Load More Items");
        Assert.Equal(101, Regex.Matches(screen, @"SwipeView swipe").Count);
        Assert.Contains($"Label \"Bulk {word} 1\"", screen);
        Assert.DoesNotContain("\"Load More Items\"", screen);
        phone.Stop();
    }

    [Fact]
    public void OpenANote_EditAndSaveStoresIt_ANoteWithoutTitleIsRefused()
    {
        var word = Guid.NewGuid().ToString("N");
        var id = AddNote($"Open {word}", "publish");
        var phone = SearchBoard(word);
        // Row 1 is the only match for the unique word. Its body is AddNote's default "<p>First
        // draft.</p>", which the regex below finds.
        var screen = phone.Execute("pick ItemListView 1");
        Assert.Contains("== NoteDetailPage", screen);
        Assert.Contains($"#NoteTitleEditor \"Open {word}\"", screen);
        Assert.Matches("HybridWebView #QuillEditor \".*First draft\\.", screen);

        phone.Execute("type QuillEditor <p>Second draft.</p>");
        phone.Execute("tap save_icon_android");
        // Note(id) re-reads the note with context=edit, so the raw stored content is compared.
        Assert.Contains("<p>Second draft.</p>", (string)Note(id)["content"]["raw"]);

        // Typing with no text clears the title. Saving is then refused with a "Missing Title"
        // alert, and the server keeps the old title.
        phone.Execute("type NoteTitleEditor");
        screen = phone.Execute("tap save_icon_android");
        Assert.Contains("ALERT: \"Errors Found\" Missing Title", screen);
        phone.Execute("answer Ok");
        Assert.Equal($"Open {word}", (string)Note(id)["title"]["raw"]);

        phone.Execute($"type NoteTitleEditor Opened {word}");
        // Back with an unsaved title asks first, and Yes saves and returns to the list.
        Assert.Contains("== SaveChangesPopup", phone.Execute("back"));
        screen = phone.Execute("tap Yes");
        Assert.StartsWith("== MauiNoteList", screen);
        Assert.Equal($"Opened {word}", (string)Note(id)["title"]["raw"]);

        // saved on the way to the side menu: the page counts as saved
        phone.Execute("pick ItemListView 1");
        // A fresh edit makes the page dirty again before the side-menu path is tried.
        phone.Execute("type QuillEditor <p>Third draft.</p>");
        Assert.Contains("== SaveChangesPopup", phone.Execute("tap menu"));
        Assert.StartsWith("== MauiSideMenu", phone.Execute("tap Yes"));
        Assert.Contains("<p>Third draft.</p>", (string)Note(id)["content"]["raw"]);
        screen = phone.Execute("tap menu");
        Assert.StartsWith("== NoteDetailPage", screen);
        // The toolbar line ends right after [menu], so no save icon is offered once the Yes on the
        // way to the side menu has saved.
        Assert.Contains("toolbar: [menu]\n", screen);
        phone.Stop();
    }

    [Fact]
    public void OpenANote_TheEditorGetsItsLineBreaks_AHeadingAfterATableStaysAHeading()
    {
        var word = Guid.NewGuid().ToString("N");
        // The body mixes CRLF line breaks with a table followed directly by an h2 heading.
        AddNote($"Layout {word}", "publish", "First line\r\nSecond line\r\n<table><tr><td>Cell</td></tr></table><h2>Agenda</h2>");
        var phone = SearchBoard(word);
        var screen = phone.Execute("pick ItemListView 1");
        // the body as the app hands it to the page's script: a line break is written \n there
        Assert.Contains(@"First line\nSecond line", screen);
        // The heading right after the closing table tag must reach the page as an h2 and not be
        // turned into anything else.
        Assert.Contains("</table><h2>Agenda</h2>", screen);
        phone.Stop();
    }

    [Fact]
    public void DeleteANote_OnlyAfterConfirming_GoneFromTheServerAndTheList()
    {
        var word = Guid.NewGuid().ToString("N");
        var id = AddNote($"Delete {word}", "publish");
        var phone = SearchBoard(word);
        // A delete swipe only asks first. After No, the row is still listed and the server still
        // returns the note with its id.
        Assert.Contains("== MessagePopup", phone.Execute("swipe ItemListView 1 Delete"));
        Assert.Contains($"Label \"Delete {word}\"", phone.Execute("tap No"));
        Assert.Equal(id, (int)Note(id)["id"]);

        phone.Execute("swipe ItemListView 1 Delete");
        Assert.DoesNotContain($"Delete {word}", phone.Execute("tap Yes"));
        // Once deletion is confirmed, the GET returns an error object whose code is
        // rest_post_invalid_id instead of the note.
        Assert.Equal("rest_post_invalid_id", (string)Note(id)["code"]);
        phone.Stop();
    }

    // The status board searched for a word.
    private Phone SearchBoard(string word)
    {
        // The helper returns a phone that is started, logged in and showing the board filtered by
        // the word, and the caller must stop it. AddNote is posted as mark, so the board lists
        // these notes for the logged-in user.
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        phone.Execute("tap Notes");
        phone.Execute("pick noteTabView 2");
        phone.Execute("type AutoSearchBar " + word);
        phone.Execute("enter AutoSearchBar");
        return phone;
    }

    // A note by mark (another user), as the server holds it.
    private int AddNote(string title, string status, string content = "<p>First draft.</p>") => (int)ChecklistTests.Rest(app, HttpMethod.Post, "jetty/vbeta1/status_board",
        new JsonObject { ["title"] = title, ["content"] = content, ["status"] = status }.ToJsonString(), "mark", "jetty-pass-2")["id"];

    /// <summary>
    /// This returns the raw JSON even when the server answers with an error, which is how the
    /// delete test reads "code".
    /// </summary>
    private JsonNode Note(int id) => ChecklistTests.Rest(app, HttpMethod.Get, $"jetty/vbeta1/status_board/{id}?context=edit");

    /// <summary>
    /// Single() throws unless exactly one note of this user, published or draft, matches the "user:
    /// Notes" search. Each call therefore also asserts that the note is unique.
    /// </summary>
    private JsonNode MyNote(string user, string password = "jetty-pass-1") => ChecklistTests.Rest(app, HttpMethod.Get,
        $"jetty/vbeta1/status_board?context=edit&status=publish,draft&search={user}%3A+Notes", null, user, password).AsArray().Single();
}
