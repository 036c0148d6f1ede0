/*
 * Exercises the Templates screens by seeding template posts directly into the fixture's in-memory
 * server store, then driving a scripted Phone through the list, folder sub-lists, detail page,
 * parent popup and template-select popup. AddTemplate, Saved and Remove each work under
 * app.Store.Sync. Saved returns Clone() copies of the matching posts for assertions. Each test
 * draws a key with NewKey, puts it in every title it seeds, starts the phone only after seeding,
 * and in a finally block removes everything whose title holds the key. Static app settings changed
 * by a test are reset in finally blocks as well.
 */
using Jetty_Mobile.DeviceDB;
using Jetty_Mobile.Helpers.Settings;
using JettyServer;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// Templates: the list (search, refresh, more), folders with their breadcrumb trail, the detail page (title, parent, body),
// create, delete, share, and inserting a template into another page's rich-text editor. Each test makes its own templates
// (top level ones sorted last, found by a unique word) and removes what it made, so the seeded ones stay as they are.
[Collection("App")]
public class TemplateTests(AppFixture app)
{
    /// <summary>
    /// Appends six hex characters of a new Guid to "tpl", for example "tpl3f9a0c". Saved and Remove
    /// match titles by substring, so the key keeps one test's templates apart from another's.
    /// </summary>
    private static string NewKey() => "tpl" + Guid.NewGuid().ToString("N")[..6];

    /// <summary>
    /// Parent 0 stands for top level; Create checks that a top-level save is stored with parent 0.
    /// MenuOrder 500 puts seeded templates after those created in the app, which get menu order 0.
    /// </summary>
    private PostItem AddTemplate(string title, int parent = 0, string content = "")
    {
        lock (app.Store.Sync)
        {
            // The new id is taken under the same lock that AddPost runs in.
            var item = new PostItem { Id = app.Store.NewPostId(), Type = "templates", Title = title, Content = content, Parent = parent, MenuOrder = 500 };
            app.Store.AddPost(item);
            return item;
        }
    }

    private List<PostItem> Saved(string key)
    {
        // Filtering runs under app.Store.Sync, like every other store access in this class.
        lock (app.Store.Sync)
            return app.Store.Posts.Where(p => p.Type == "templates" && p.Title.Contains(key)).Select(p => p.Clone()).ToList();
    }

    private void Remove(string key)
    {
        // Matches folders and their contents alike, so one call removes a test's whole tree. It is
        // called from finally, so it runs even when an assertion fails.
        lock (app.Store.Sync)
            app.Store.Posts.RemoveAll(p => p.Type == "templates" && p.Title.Contains(key));
    }

    // Logs in (after the test's templates exist, so that the template-parent table holds them) and opens Templates.
    private Phone OpenTemplates(string search = null)
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        phone.Execute("tap Templates");
        // A non-null search is typed and entered, leaving the list narrowed to titles that contain
        // it.
        if (search != null)
        {
            phone.Execute("type AutoSearchBar " + search);
            phone.Execute("enter AutoSearchBar");
        }
        return phone;
    }

    private static string PullToRefresh(Phone phone)
    {
        // Assumes the current page is a ContentPage with an ItemListView. BeginRefresh is the
        // ListView's own refresh, started on the main thread as a pull gesture would start it;
        // "show" then returns the screen.
        var list = ((ContentPage)phone.CurrentPage).FindByName<ListView>("ItemListView");
        MainThread.BeginInvokeOnMainThread(list.BeginRefresh);
        return phone.Execute("show");
    }

    // The popup's breadcrumb trail as the host shows it: "> name" per folder.
    private static string Trail(params string[] names) => string.Join("\n", names.Select(n => $"        JettyLabel \">\"\n        JettyLabel \"{n}\""));

    // ==== the jobs

    [Fact]
    public void List_ShowsTopLevel_SearchNarrows_RefreshShowsNew_MoreLoadAtTheEnd()
    {
        var key = NewKey();
        AddTemplate($"{key} folder");
        // Saved(key)[0] is the folder, since it is the only template holding the key so far.
        AddTemplate($"{key} child", Saved(key)[0].Id);
        try
        {
            var phone = OpenTemplates();
            var screen = phone.Execute("show");
            Assert.Contains("Label \"Press releases\"", screen);
            Assert.Contains("Label \"Social media\"", screen);
            // Only top-level templates are listed, so the seeded press release is not among them.
            Assert.DoesNotContain("Standard press release", screen);

            phone.Execute("type AutoSearchBar " + key);
            screen = phone.Execute("enter AutoSearchBar");
            Assert.Contains($"Label \"{key} folder\"", screen);
            Assert.DoesNotContain("Press releases", screen);
            // Search also stays on the top level, so the child holding the key is not shown.
            Assert.DoesNotContain($"{key} child", screen);

            // This template is added after the list loaded, so only a refresh brings it in.
            AddTemplate($"{key} late");
            screen = PullToRefresh(phone);
            Assert.Contains($"Label \"{key} late\"", screen);

            // Together with the folder and the late one, this makes 101 top-level matches. A page
            // of 100 shows rows [1] to [100]; Load More adds [101] and then hides its button.
            for (var i = 0; i < 99; i++)
                AddTemplate($"{key} many {i:D3}");
            screen = PullToRefresh(phone);
            Assert.Contains("[100]", screen);
            Assert.DoesNotContain("[101]", screen);
            screen = phone.Execute("tap Load More Items");
            Assert.Contains("[101]", screen);
            Assert.DoesNotContain("[102]", screen);
            Assert.DoesNotContain("Load More Items", screen);
            phone.Stop();
        }
        finally
        {
            Remove(key);
        }
    }

    [Fact]
    public void OpenFolder_ShowsChildren_TrailGrows_BackReturns()
    {
        var key = NewKey();
        var folder = AddTemplate($"{key} letters");
        var sub = AddTemplate($"{key} sales", folder.Id);
        AddTemplate($"{key} offer", sub.Id, "<p>Our offer</p>");
        try
        {
            var phone = OpenTemplates(key);
            // The search leaves the folder as row 1. Picking it opens a sub-list whose trail
            // starts with Templates.
            var screen = phone.Execute("pick ItemListView 1");
            Assert.Contains("== MauiTemplateSubListPage", screen);
            Assert.Contains($"Label \"{key} sales\"", screen);
            Assert.Contains("JettyLabel \"Templates\"", screen);
            Assert.Contains($"JettyLabel \"{key} letters\"", screen);

            // The sub-folder is row 1 inside. The trail adds it after a ">" label, as the exact
            // multi-line match checks.
            screen = phone.Execute("pick ItemListView 1");
            Assert.Contains($"Label \"{key} offer\"", screen);
            Assert.Contains($"JettyLabel \"{key} letters\"\n      JettyLabel \">\"\n      JettyLabel \"{key} sales\"", screen);

            // Back pops one level, so the sales folder is a row again and has left the trail.
            screen = phone.Execute("back");
            Assert.Contains($"Label \"{key} sales\"", screen);
            Assert.DoesNotContain($"JettyLabel \"{key} sales\"", screen);
            screen = phone.Execute("back");
            Assert.Contains("== MauiTemplateList", screen);
            phone.Stop();
        }
        finally
        {
            Remove(key);
        }
    }

    [Fact]
    public void Edit_TitleBodyAndParentAreSaved()
    {
        var key = NewKey();
        var folder = AddTemplate($"{key} folder");
        var template = AddTemplate($"{key} memo", 0, "<p>Old body</p>");
        try
        {
            // Only the memo's title contains the key plus "memo", so it is row 1.
            var phone = OpenTemplates(key + " memo");
            var screen = phone.Execute("pick ItemListView 1");
            Assert.Contains($"#TemplateTitleEditor \"{key} memo\"", screen);
            Assert.Contains("HybridWebView #QuillEditor \"<p>Old body</p>\"", screen);

            phone.Execute("type TemplateTitleEditor " + key + " memo v2");
            phone.Execute("type QuillEditor <p>New body</p>");
            // The parent button opens a popup with its own search. Picking a row sets the parent
            // and returns to the detail page, which then shows that parent's name.
            screen = phone.Execute("tap Parent category (optional)");
            Assert.Contains("== MauiTemplateParentPopup", screen);
            phone.Execute("type AutoSearchBar " + key + " folder");
            screen = phone.Execute("enter AutoSearchBar");
            Assert.DoesNotContain("Press releases", screen);
            screen = phone.Execute("pick ItemListView 1");
            Assert.Contains("== TemplateDetailPage", screen);
            Assert.Contains($"Label \"{key} folder\"", screen);

            screen = phone.Execute("tap save_icon_android");
            // The save icon is gone once the save completes, so the store is read after this
            // point.
            Assert.DoesNotContain("[save_icon_android]", screen);
            var saved = Saved(key).Single(p => p.Id == template.Id);
            // Title, body and parent are compared together as one tuple.
            Assert.Equal(($"{key} memo v2", "<p>New body</p>", folder.Id), (saved.Title, saved.Content, saved.Parent));
            phone.Stop();
        }
        finally
        {
            Remove(key);
        }
    }

    [Fact]
    public void Edit_AfterTheAppWasAway_TheEditorStillMakesRoomForTheKeyboard()
    {
        var key = NewKey();
        AddTemplate($"{key} memo", 0, "<p>Body</p>");
        try
        {
            var phone = OpenTemplates(key + " memo");
            phone.Execute("pick ItemListView 1");
            // The Quill HybridWebView records the scripts run in it, which is how the test sees
            // the editor height change.
            var web = ((Jetty_Mobile.Views.Templates.TemplateDetailPage)phone.CurrentPage).RichTextEditor.FindByName<HybridWebView>("QuillEditor");
            // Sleep and resume are raised on the main thread. The keyboard flag is set between
            // them, so resume finds the keyboard open.
            MainThread.BeginInvokeOnMainThread(() => Application.Current.SendSleep());
            phone.Execute("show");
            App.IsSoftKeyboardOpen = true;
            MainThread.BeginInvokeOnMainThread(() => Application.Current.SendResume());
            // Polls up to 20 screens for the script, since resume may run it later.
            for (var i = 0; i < 20 && !web.EvaluatedScripts.Contains("setEditorHeight('25%')"); i++)
                phone.Execute("show");
            Assert.Contains("setEditorHeight('25%')", web.EvaluatedScripts);
            phone.Stop();
        }
        finally
        {
            // App.IsSoftKeyboardOpen is static, so it is cleared even when the test fails.
            App.IsSoftKeyboardOpen = false;
            Remove(key);
        }
    }

    [Fact]
    public void Leaving_InAFolder_WithChangesAsks_YesSaves_AutoSaveSavesWithoutAsking_UndoRestores()
    {
        var key = NewKey();
        var folder = AddTemplate($"{key} folder");
        var template = AddTemplate($"{key} memo", folder.Id, "<p>Body</p>");
        try
        {
            var phone = OpenTemplates(key);
            // Row 1 is the folder, and row 1 inside it is the memo.
            phone.Execute("pick ItemListView 1");
            phone.Execute("pick ItemListView 1");
            phone.Execute("type TemplateTitleEditor " + key + " changed");
            var screen = phone.Execute("back");
            Assert.Contains("== SaveChangesPopup", screen);
            // No returns to the folder and leaves the stored title unchanged.
            screen = phone.Execute("tap No");
            Assert.Contains("== MauiTemplateSubListPage", screen);
            Assert.Equal($"{key} memo", Saved(key).Single(p => p.Id == template.Id).Title);

            phone.Execute("pick ItemListView 1");
            phone.Execute("type TemplateTitleEditor " + key + " asked");
            phone.Execute("back");
            // Yes saves the change before going back.
            screen = phone.Execute("tap Yes");
            Assert.Contains("== MauiTemplateSubListPage", screen);
            Assert.Equal($"{key} asked", Saved(key).Single(p => p.Id == template.Id).Title);

            // AutoSaveChanges is static, so the inner finally turns it off again before the phone
            // stops.
            AppSettings.AutoSaveChanges = true;
            try
            {
                phone.Execute("pick ItemListView 1");
                screen = phone.Execute("type TemplateTitleEditor " + key + " undone");
                Assert.Contains("[undo_icon_android]", screen);
                phone.Execute("tap undo_icon_android");
                // Undo reverts to the last saved title, which is the one Yes stored above.
                screen = phone.Execute("tap Yes");
                Assert.Contains($"#TemplateTitleEditor \"{key} asked\"", screen);

                phone.Execute("type TemplateTitleEditor " + key + " autosaved");
                // With auto-save on, back saves without asking and without a wait popup, and the
                // sub-list shows the new title.
                screen = phone.Execute("back");
                Assert.Contains("== MauiTemplateSubListPage", screen);
                Assert.DoesNotContain("PleaseWaitPopup", screen);
                Assert.Contains($"Label \"{key} autosaved\"", screen);
                Assert.Equal($"{key} autosaved", Saved(key).Single(p => p.Id == template.Id).Title);
            }
            finally
            {
                AppSettings.AutoSaveChanges = false;
            }
            phone.Stop();
        }
        finally
        {
            Remove(key);
        }
    }

    // Refreshing the parent popup without a connection keeps the stored parents.
    [Fact]
    public void ParentPopup_RefreshWithoutConnection_KeepsTheStoredParents()
    {
        var phone = OpenTemplates();
        phone.Execute("tap Add");
        phone.Execute("tap Parent category (optional)");
        var domain = AppSettings.CurrentDomain;
        // The same swap to an address with no server as in the category popup test, undone in
        // finally.
        AppSettings.CurrentDomain = "localhost:1/jetty.site";
        string screen;
        try
        {
            screen = phone.Execute("refresh ItemListView");
        }
        finally
        {
            AppSettings.CurrentDomain = domain;
        }
        Assert.Contains("== MauiTemplateParentPopup", screen);
        Assert.Contains("Press releases", screen);
        phone.Execute("tap back_icon_android");
        phone.Stop();
    }

    [Fact]
    public void Create_AtTopAndInsideTheOpenFolder_StoredAndInTheParentTable()
    {
        var key = NewKey();
        var folder = AddTemplate($"{key} folder");
        AddTemplate($"{key} child", folder.Id);
        try
        {
            var phone = OpenTemplates(key);
            // Add from the top-level list opens an empty detail page.
            var screen = phone.Execute("tap Add");
            Assert.Contains("== TemplateDetailPage", screen);
            phone.Execute("type TemplateTitleEditor " + key + " top");
            phone.Execute("type QuillEditor <p>Top body</p>");
            screen = phone.Execute("tap save_icon_android");
            Assert.Contains("== MauiTemplateList", screen);
            Assert.Contains($"Label \"{key} top\"", screen);
            var top = Saved(key).Single(p => p.Title == $"{key} top");
            // A template made at the top level is stored with parent 0, the typed body and publish
            // status.
            Assert.Equal((0, "<p>Top body</p>", "publish"), (top.Parent, top.Content, top.Status));

            phone.Execute("pick ItemListView 2");       // the new one (menu order 0) comes first
            // Add inside a folder presets that folder as the parent on the detail page.
            screen = phone.Execute("tap Add");
            Assert.Contains($"Label \"{key} folder\"", screen);
            phone.Execute("type TemplateTitleEditor " + key + " inner");
            screen = phone.Execute("tap save_icon_android");
            Assert.Contains("== MauiTemplateSubListPage", screen);
            Assert.Contains($"Label \"{key} inner\"", screen);
            var inner = Saved(key).Single(p => p.Title == $"{key} inner");
            Assert.Equal(folder.Id, inner.Parent);
            // The new template must also appear in the device's local TemplateParents table, read
            // here sorted by SortIndex.
            Assert.Contains(LocalTables.TemplateParents.GetList("SortIndex"), p => p.TemplateID == inner.Id);
            phone.Stop();
        }
        finally
        {
            Remove(key);
        }
    }

    [Fact]
    public void DeleteAndShare_TheSwipedRowInAFolder_ShareByHoldThereAndAtTheTop()
    {
        var key = NewKey();
        var folder = AddTemplate($"{key} folder");
        var first = AddTemplate($"{key} first", folder.Id, "<p>First body</p>");
        var second = AddTemplate($"{key} second", folder.Id, "<p>Second body</p>");
        AddTemplate($"{key} top", 0, "<p>Top body</p>");
        // Lists mix unordered and ordered items, so the shared text must number only the ordered
        // ones, from 1 to 7.
        AddTemplate($"{key} lists", 0, "<ul><li>Milk</li></ul><ol><li>a</li><li>b</li><li>c</li><li>d</li><li>e</li><li>f</li><li>g</li></ol><ul><li>Eggs</li></ul>");
        // An ordered list whose tags are never closed.
        AddTemplate($"{key} open list", 0, "<ol><li>Open</li><li>Shut");
        try
        {
            var phone = OpenTemplates(key);
            phone.Execute("pick ItemListView 1");
            // Inside the folder, row 2 is the second template.
            var screen = phone.Execute("swipe ItemListView 2 Share");
            Assert.Contains($"device: Share.Request \"Share {key} second\"", screen);
            Assert.Contains("Second body", screen);

            screen = phone.Execute("swipe ItemListView 2 Delete");
            // Delete asks through a MessagePopup, and the template is removed only after Yes.
            Assert.Contains("== MessagePopup", screen);
            screen = phone.Execute("tap Yes");
            Assert.Contains($"Label \"{key} first\"", screen);
            Assert.DoesNotContain($"Label \"{key} second\"", screen);
            // The folder and its first child must be the only ones left, compared as sorted ids.
            Assert.Equal([folder.Id, first.Id], Saved(key).Where(p => p.Parent == folder.Id || p.Id == folder.Id).Select(p => p.Id).Order());
            screen = phone.Execute($"hold {key} first");
            Assert.Contains($"device: Share.Request \"Share {key} first\"", screen);

            // Back leaves the folder for the searched top-level list, where holding a row shares
            // as well.
            phone.Execute("back");
            screen = phone.Execute($"hold {key} top");
            Assert.Contains($"device: Share.Request \"Share {key} top\"", screen);
            // the shared text numbers an ordered list's items only, a list left open too
            screen = phone.Execute($"hold {key} lists");
            Assert.Contains("* Milk\n1. a\n2. b\n3. c\n4. d\n5. e\n6. f\n7. g\n* Eggs", screen);
            screen = phone.Execute($"hold {key} open list");
            Assert.Contains($"device: Share.Request \"Share {key} open list\" 1. Open\n2. Shut", screen);
            phone.Stop();
        }
        finally
        {
            Remove(key);
        }
    }

    [Fact]
    public void Folder_SearchNarrows_MoreLoadAtTheEnd()
    {
        var key = NewKey();
        var folder = AddTemplate($"{key} folder");
        // 101 children: the first page shows 100, and Load More adds the last one.
        for (var i = 0; i < 101; i++)
            AddTemplate($"{key} child {i:D3}", folder.Id);
        try
        {
            var phone = OpenTemplates(key);
            var screen = phone.Execute("pick ItemListView 1");
            Assert.Contains("[100]", screen);
            Assert.DoesNotContain("[101]", screen);
            screen = phone.Execute("tap Load More Items");
            Assert.Contains("[101]", screen);
            Assert.DoesNotContain("Load More Items", screen);

            // A search inside the folder narrows it to one child, so no row [2] remains.
            phone.Execute("type AutoSearchBar child 042");
            screen = phone.Execute("enter AutoSearchBar");
            Assert.Contains($"Label \"{key} child 042\"", screen);
            Assert.DoesNotContain("[2]", screen);
            phone.Stop();
        }
        finally
        {
            Remove(key);
        }
    }

    [Fact]
    public void Insert_FromARichTextPage_BrowsesFoldersWithTheirTrail_AppendsTheContent_SaveStoresIt()
    {
        var key = NewKey();
        var folder = AddTemplate($"{key} letters");
        var sub = AddTemplate($"{key} sales", folder.Id);
        var region = AddTemplate($"{key} north", sub.Id);
        AddTemplate($"{key} offer", region.Id, "<p>Our offer</p>");
        Dictionary<int, string> talkingPoints;
        // Talking point bodies are recorded first, because saving the detail page writes the
        // inserted template into one of them, and finally puts them back.
        lock (app.Store.Sync)
            talkingPoints = app.Store.Posts.Where(p => p.Type == "talkingpoints").ToDictionary(p => p.Id, p => p.Content);
        try
        {
            var phone = app.NewPhone();
            phone.Start();
            app.LogIn(phone);
            phone.Execute("tap Talking Points");
            // Row 1 opens a talking point's detail page, whose toolbar offers Template.
            var screen = phone.Execute("pick ItemListView 1");
            Assert.Contains("== TalkingPointDetailPage", screen);
            Assert.Contains("toolbar: [Template]", screen);

            screen = phone.Execute("tap Template");
            Assert.Contains("== MauiTemplateSelectPopup", screen);
            phone.Execute("type AutoSearchBar " + key);
            phone.Execute("enter AutoSearchBar");
            // Three picks walk into letters, sales and north, and the trail lists each folder
            // opened.
            phone.Execute("pick ItemListView 1");
            phone.Execute("pick ItemListView 1");
            screen = phone.Execute("pick ItemListView 1");
            Assert.Contains($"Label \"{key} offer\"", screen);
            Assert.Contains(Trail("Templates", $"{key} letters", $"{key} sales", $"{key} north"), screen);

            // The popup's back goes up one folder and shortens the trail, which is then followed
            // directly by the search bar.
            screen = phone.Execute("tap back_icon_android");
            Assert.Contains($"Label \"{key} north\"", screen);
            Assert.Contains(Trail("Templates", $"{key} letters", $"{key} sales") + "\n    JettySearchBar", screen);

            // Re-entering north and picking offer closes the popup and appends the template's body
            // to the talking point's text.
            phone.Execute("pick ItemListView 1");
            screen = phone.Execute("pick ItemListView 1");
            Assert.Contains("== TalkingPointDetailPage", screen);
            Assert.Matches("HybridWebView #QuillEditor \"[^\"]+<p>Our offer</p>\"", screen);
            Assert.Contains("[save_icon_android]", screen);     // the editor reports the inserted body as a change

            phone.Execute("tap save_icon_android");
            lock (app.Store.Sync)
                Assert.Single(app.Store.Posts, p => p.Type == "talkingpoints" && p.Content.Contains("<p>Our offer</p>"));
            phone.Stop();
        }
        finally
        {
            Remove(key);
            // Restores every recorded talking point's content, including the one this test saved.
            lock (app.Store.Sync)
                foreach (var p in app.Store.Posts.Where(p => p.Type == "talkingpoints" && talkingPoints.ContainsKey(p.Id)))
                    p.Content = talkingPoints[p.Id];
        }
    }
}
