/*
 * UI tests for posts with approvers. Setup and checks go through the app's own IPostService and
 * TagService, resolved from App.Container or created directly, with the results read
 * synchronously. The phone is then driven through the list, the three tabs of the post page (post,
 * approval, taxonomy), creation, deletion and sharing. Tests that change shared static state, such
 * as AutoSaveChanges, CurrentDomain, the HTTP token or the Statuses table, put it back right after
 * or in a finally block.
 */
using Autofac;
using Jetty_Mobile.DeviceDB;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.MyAccount;
using Jetty_Mobile.Models.Posts;
using Jetty_Mobile.Services.HttpRequestor;
using Jetty_Mobile.Services.Posts;
using Jetty_Mobile.Services.Tags;
using Jetty_Mobile.Views.Common;
using Microsoft.Maui.ApplicationModel;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// Posts with approvers: list, open and edit (post, approval, taxonomy tabs), create, delete, share.
[Collection("App")]
public class PostTests(AppFixture app)
{
    /// <summary>
    /// The service is resolved from the container on every access instead of being cached.
    /// </summary>
    private static IPostService Posts => App.Container.Resolve<IPostService>();

    // The post page waits inside the list's wait (opening a post): the please-wait stays until the outer wait ends.
    [Fact]
    public void PleaseWait_InsideAnotherWait_StaysUntilTheOuterOneEnds()
    {
        // No login happens here, so the screen once the waits end is the login page.
        var phone = app.NewPhone();
        phone.Start();
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // The outer and inner waits are shown, and then only the inner one is hidden. The
            // popup must still be showing afterwards.
            await WaitNotificationManager.ShowPleaseWait("outer");
            await WaitNotificationManager.ShowPleaseWait("inner");
            await WaitNotificationManager.HidePleaseWait("inner");
        });
        Assert.StartsWith("== PleaseWaitPopup", phone.Execute("show"));
        // Hiding the outer wait, again on the main thread, is what finally removes the popup.
        MainThread.BeginInvokeOnMainThread(async () => await WaitNotificationManager.HidePleaseWait("outer"));
        Assert.StartsWith("== LoginPage", phone.Execute("show"));
        phone.Stop();
    }

    private Phone OpenPosts()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        phone.Execute("tap Posts");
        return phone;
    }

    // A post of the test's own, stored on the server through the app's post service.
    private static int NewPost(string title, string status = "draft", params int[] tags)
    {
        // A new post starts from a blank MyAccountModel. Its title and body are wrapped by
        // ItemContent.BuildSampleContent, and any tag ids are added before the post is created.
        var post = new PostModel(new MyAccountModel())
        {
            status = status,
            title = ItemContent.BuildSampleContent(title),
            content = ItemContent.BuildSampleContent("<p>About " + title + "</p>"),
        };
        post.tags.AddRange(tags);
        // CreatePost is awaited synchronously and returns the new post's id.
        return Posts.CreatePost(post).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Every call fetches the post from the server again, so each assertion sees the current stored
    /// state.
    /// </summary>
    private static PostModel ServerPost(int id) => Posts.GetPostDetail(id).GetAwaiter().GetResult();

    private static string Search(Phone phone, string text)
    {
        phone.Execute("type AutoSearchBar " + text);
        return phone.Execute("enter AutoSearchBar");
    }

    private static string[] Titles(string screen, string word) =>
        screen[screen.LastIndexOf("== MauiPostListPage")..].Split('\n').Where(l => l.Contains("Label \"" + word)).Select(l => l.Trim()).ToArray();

    // ==== Jobs

    [Fact]
    public void List_ShowsAuthorAndTags_SearchesRefreshesAndLoadsMoreWithoutRepeats()
    {
        var phone = OpenPosts();
        var screen = phone.Execute("show");
        // These posts, their authors and tags are already on the server before any test adds
        // posts.
        Assert.Contains("Label \"Budget hearing set for March 12\"", screen);
        Assert.Contains("Label \"Published by Jane Doyle\"", screen);
        Assert.Contains("Label \"Draft by Mark Ortega\"", screen);
        Assert.Contains("Label \"Press Releases, budget, council\"", screen);

        // The 31 matching posts are one more than the 30 rows the first page is expected to show.
        for (int i = 1; i <= 31; i++)
            NewPost($"Heronwatch {i:00}");
        screen = Search(phone, "Heronwatch");
        Assert.Equal(30, Titles(screen, "Heronwatch").Length);
        Assert.DoesNotContain("Budget hearing", screen);
        screen = phone.Execute("tap Load More Items");
        // After loading more, all 31 rows must be present with none repeated.
        Assert.Equal(31, Titles(screen, "Heronwatch").Distinct().Count());
        Assert.Equal(31, Titles(screen, "Heronwatch").Length);

        NewPost("Heronwatch 32");
        screen = phone.Execute("refresh ItemListView");
        // A post added after the search comes first once the list is refreshed.
        Assert.Equal("Label \"Heronwatch 32\"", Titles(screen, "Heronwatch")[0]);
        phone.Stop();
    }

    [Fact]
    public void OpenPost_EditTitleAndBody_SaveStoresIt_LeavingUnsavedAsks()
    {
        var phone = OpenPosts();
        int id = NewPost("Kestrel survey");
        Search(phone, "Kestrel survey");
        var screen = phone.Execute("pick ItemListView 1");
        Assert.StartsWith("== PostDetailPage", screen);
        Assert.Contains("#PostTitleEditor \"Kestrel survey\"", screen);
        Assert.Contains("JettyLabel \"Draft\"", screen);
        Assert.Contains("JettyLabel \"Public\"", screen);
        Assert.Contains("HybridWebView #QuillEditor \"<p>About Kestrel survey</p>\"", screen);

        phone.Execute("type PostTitleEditor Kestrel survey results");
        screen = phone.Execute("type QuillEditor <p>Twelve pairs counted.</p>");
        // The save icon appears only once the page has unsaved changes, and it is gone after a
        // successful save.
        Assert.Contains("[save_icon_android]", screen);
        screen = phone.Execute("tap save_icon_android");
        Assert.DoesNotContain("[save_icon_android]", screen);
        Assert.Equal("Kestrel survey results", ServerPost(id).title.raw);
        Assert.Equal("<p>Twelve pairs counted.</p>", ServerPost(id).content.raw);

        phone.Execute("type PostTitleEditor Kestrel survey draft");
        Assert.Contains("== SaveChangesPopup", phone.Execute("back"));
        // No discards the new title, so both the list and the server keep the saved one.
        screen = phone.Execute("tap No");
        Assert.Contains("Label \"Kestrel survey results\"", screen);
        Assert.Equal("Kestrel survey results", ServerPost(id).title.raw);
        phone.Stop();
    }

    [Fact]
    public void ApprovalTab_PickAnApprover_SaveStoresItWithThePost()
    {
        var phone = OpenPosts();
        int id = NewPost("Falcon nest cam");
        Search(phone, "Falcon nest cam");
        phone.Execute("pick ItemListView 1");
        var screen = phone.Execute("pick postTabView 2");
        Assert.Contains("JettyLabel \"Unapproved\"", screen);
        // In the dump, each approver's checkbox sits on the line above its label, and "[ ]" means
        // unticked.
        Assert.Contains("JettyCheckbox [ ]\n  JettyLabel \"Mayor's Office\"", screen);

        screen = phone.Execute("tap Mayor's Office");
        Assert.Contains("JettyCheckbox [x]\n  JettyLabel \"Mayor's Office\"", screen);
        Assert.Contains("[save_icon_android]", screen);
        phone.Execute("tap save_icon_android");
        var approvals = ServerPost(id).external_approvals;
        // Single() also requires each approver name to appear exactly once among the approvals.
        Assert.True(approvals.Single(a => a.ApproverName == "Mayor's Office").status);
        Assert.False(approvals.Single(a => a.ApproverName == "Legal Review").status);
        phone.Stop();
    }

    [Fact]
    public void TaxonomyTab_TickCategory_AddExistingAndNewTags_DeleteOne_SaveStoresThem()
    {
        var phone = OpenPosts();
        // The first 8 hex digits of a GUID give the new tag a name no earlier run has used.
        string newTag = "owl-" + Guid.NewGuid().ToString("N")[..8];
        // Tag 10 is what the taxonomy tab shows as "budget".
        int id = NewPost("Owl walk", "draft", 10);
        Search(phone, "Owl walk");
        phone.Execute("pick ItemListView 1");
        var screen = phone.Execute("pick postTabView 3");
        Assert.Contains("JettyLabel \"budget\"", screen);

        phone.Execute("type TagEntry transit");
        phone.Execute("tap Add");
        phone.Execute("type TagEntry " + newTag);
        phone.Execute("tap Add");
        // The first delete removes budget, the tag the post already had.
        phone.Execute("tap round_delete");
        screen = phone.Execute("tap Yes");
        Assert.DoesNotContain("\"budget\"", screen);
        Assert.Contains("JettyLabel \"transit\"", screen);
        Assert.Contains($"JettyLabel \"{newTag}\"", screen);
        screen = phone.Execute("tap Events");
        Assert.Contains("JettyCheckbox [x]\n    JettyLabel \"Events\"", screen);

        phone.Execute("tap save_icon_android");
        var post = ServerPost(id);
        // The new tag is looked up by name to learn the id the server gave it.
        var created = new TagService().GetTagList(newTag, 0, 10).GetAwaiter().GetResult().Single();
        // The test expects transit as tag 11 and the new tag, with budget gone. Ticking Events is
        // expected to store category 4.
        Assert.Equal(new[] { 11, created.id }.Order(), post.tags.Order());
        Assert.Contains(4, post.categories);

        phone.Execute("tap round_delete");      // transit, added before the save
        Assert.DoesNotContain("\"transit\"", phone.Execute("tap Yes"));
        phone.Execute("tap save_icon_android");
        // Only the new tag is left after transit is removed and the post saved again.
        Assert.Equal(new[] { created.id }, ServerPost(id).tags);
        screen = phone.Execute("back");
        // Ticking Events didn't untick Uncategorized, so the list row shows both categories
        // followed by the tag.
        Assert.Contains($"Label \"Events, Uncategorized, {newTag}\"", screen);
        phone.Stop();
    }

    [Fact]
    public void AddPost_StartsAsDraftWithTheApprovers_SaveCreatesItOnTheServer()
    {
        var phone = OpenPosts();
        // Add opens an empty post page with the title placeholder, draft status and the approval
        // tab already listing the approvers.
        var screen = phone.Execute("tap Add");
        Assert.StartsWith("== PostDetailPage", screen);
        Assert.Contains("#PostTitleEditor placeholder \"Title\"", screen);
        Assert.Contains("JettyLabel \"Draft\"", screen);
        screen = phone.Execute("pick postTabView 2");
        Assert.Contains("JettyLabel \"Legal Review\"", screen);
        Assert.Contains("JettyLabel \"Mayor's Office\"", screen);

        phone.Execute("pick postTabView 1");
        phone.Execute("type PostTitleEditor Swift arrival notice");
        phone.Execute("type QuillEditor <p>The swifts are back.</p>");
        phone.Execute("tap save_icon_android");
        screen = phone.Execute("back");
        Assert.Contains("Label \"Swift arrival notice\"", screen);
        // The post is read back through the service and must be a draft. Its author is expected to
        // be user 1.
        var post = Posts.GetPostList("Swift arrival notice", 0, 10).GetAwaiter().GetResult().Single();
        Assert.Equal("<p>The swifts are back.</p>", post.content.raw);
        Assert.Equal("draft", post.status);
        Assert.Equal(1, post.author);
        phone.Stop();
    }

    [Fact]
    public void DeleteAfterConfirm_RemovesTheSwipedPost_ShareBySwipeOrHoldSendsItsText()
    {
        var phone = OpenPosts();
        NewPost("Plover beach A");
        NewPost("Plover beach B");
        Search(phone, "Plover beach");
        // Row 2 is post A, so the newest post is listed first. Both a swipe and a long hold send
        // the title to the share sheet.
        var screen = phone.Execute("swipe ItemListView 2 Share");
        Assert.Contains("device: Share.Request \"Share Plover beach A\" Plover beach A:", screen);
        screen = phone.Execute("hold Plover beach B");
        Assert.Contains("device: Share.Request \"Share Plover beach B\" Plover beach B:", screen);

        // The delete swipe only asks first, and No keeps both rows.
        Assert.Contains("== MessagePopup", phone.Execute("swipe ItemListView 2 Delete"));
        screen = phone.Execute("tap No");
        Assert.Equal(2, Titles(screen, "Plover beach").Length);

        phone.Execute("swipe ItemListView 2 Delete");
        screen = phone.Execute("tap Yes");
        // Only the swiped post A is gone, from both the list and the server.
        Assert.Equal(new[] { "Label \"Plover beach B\"" }, Titles(screen, "Plover beach"));
        Assert.Equal("Plover beach B", Posts.GetPostList("Plover beach", 0, 10).GetAwaiter().GetResult().Single().titleText);
        phone.Stop();
    }

    // ==== Rules and error paths

    [Fact]
    public void AddPost_FailedOnTheServer_IsReportedAndNothingIsCreated()
    {
        var phone = OpenPosts();
        phone.Execute("tap Add");
        phone.Execute("type PostTitleEditor Grebe count");
        var requester = App.Container.Resolve<IHttpRequester>();
        // An invalid token is set for the save alone and then restored from
        // AppSettings.AccessToken, so that later calls are authorised again.
        requester.SetToken("no-longer-valid");
        var screen = phone.Execute("tap save_icon_android");
        requester.SetToken(AppSettings.AccessToken);
        Assert.Contains("ALERT: \"Error: 401\" Invalid or expired token.", screen);
        // After the 401 alert, the save icon is still there because the page still holds unsaved
        // changes.
        Assert.Contains("[save_icon_android]", phone.Execute("answer OK"));
        Assert.Empty(Posts.GetPostList("Grebe count", 0, 10).GetAwaiter().GetResult());
        phone.Stop();
    }

    [Fact]
    public void LeavingWithAutoSaveOn_SavesWithoutAsking()
    {
        var phone = OpenPosts();
        int id = NewPost("Tern colony");
        Search(phone, "Tern colony");
        phone.Execute("pick ItemListView 1");
        phone.Execute("type PostTitleEditor Tern colony grows");
        // Auto-save is turned on only after the edit, so the flag is read when the user leaves the
        // page.
        AppSettings.AutoSaveChanges = true;
        try
        {
            var screen = phone.Execute("back");
            Assert.StartsWith("== MauiPostListPage", screen);
            Assert.Equal("Tern colony grows", ServerPost(id).title.raw);
        }
        finally
        {
            AppSettings.AutoSaveChanges = false;
        }
        phone.Stop();
    }

    [Fact]
    public void StatusAndVisibility_ComeFromTheStatusTable_AndAnEmptyTableStillOpensThePost()
    {
        var phone = OpenPosts();
        NewPost("Ibis rookery closed", "private");
        Search(phone, "Ibis rookery closed");
        var screen = phone.Execute("pick ItemListView 1");
        // Both the status and the visibility of a private post read "Private".
        Assert.Contains("JettyLabel \"Private\"\n  JettyLabel \"Visibility:\"\n  JettyLabel \"Private\"", screen);
        phone.Execute("back");

        // With the Statuses table empty, the post must still open, and its visibility falls back
        // to "Public". The finally block downloads the definitions again for later tests.
        LocalTables.Statuses.ClearTableContents();
        try
        {
            screen = phone.Execute("pick ItemListView 1");
            Assert.StartsWith("== PostDetailPage", screen);
            Assert.Contains("#PostTitleEditor \"Ibis rookery closed\"", screen);
            Assert.Contains("JettyLabel \"Visibility:\"\n  JettyLabel \"Public\"", screen);
        }
        finally
        {
            Posts.DownloadStatusDefinitions().GetAwaiter().GetResult();
        }
        phone.Stop();
    }

    [Fact]
    public void RefreshCacheWithoutConnection_KeepsTheStatusesApproversAndCategories()
    {
        var phone = OpenPosts();
        NewPost("Avocet shore closed", "private");
        var domain = AppSettings.CurrentDomain;
        // Port 1 on localhost makes the site unreachable, so RefreshCache can't download anything.
        // The domain is restored before the phone is used again.
        AppSettings.CurrentDomain = "localhost:1/jetty.site";   // the site can't be reached
        try
        {
            LocalTables.RefreshCache().GetAwaiter().GetResult();
        }
        finally
        {
            AppSettings.CurrentDomain = domain;
        }
        Search(phone, "Avocet shore closed");
        var screen = phone.Execute("pick ItemListView 1");
        // Statuses, approvers and categories cached earlier must survive the failed refresh.
        Assert.Contains("JettyLabel \"Private\"\n  JettyLabel \"Visibility:\"\n  JettyLabel \"Private\"", screen);
        Assert.Contains("JettyLabel \"Mayor's Office\"", phone.Execute("pick postTabView 2"));
        Assert.Contains("JettyLabel \"Events\"", phone.Execute("pick postTabView 3"));
        phone.Stop();
    }

    [Fact]
    public void Tags_OneThePostHasIsRefused_RemovedOnesComeBackWithTheirIds_TagsPastTheFirstTenStay()
    {
        var phone = OpenPosts();
        var tags = new TagService();
        // Ten "aa-" filler tags come before the "zz-" tag in name order. Tagging the post with it
        // tests a tag that lies beyond the first ten.
        for (int i = 0; i < 10; i++)
            tags.CreateTag($"aa-filler-{i}").GetAwaiter().GetResult();
        string lateName = "zz-" + Guid.NewGuid().ToString("N")[..8];
        int late = tags.CreateTag(lateName).GetAwaiter().GetResult().id;
        int id = NewPost("Egret marsh", "draft", 10, late);
        var screen = Search(phone, "Egret marsh");
        // The list row must still name the late tag, whose name starts with "zz-".
        Assert.Contains("Label \"Uncategorized, budget, zz-", screen);

        phone.Execute("pick ItemListView 1");
        phone.Execute("pick postTabView 3");
        phone.Execute("type TagEntry budget");
        screen = phone.Execute("tap Add");
        // Adding a tag the post already has is refused with an alert, and nothing is added.
        Assert.Contains("ALERT: \"An error occured while saving\" Tag already exists", screen);
        phone.Execute("answer OK");

        phone.Execute("tap round_delete");
        // Removing budget marks the page as changed, so the save icon appears.
        Assert.Contains("[save_icon_android]", phone.Execute("tap Yes"));
        phone.Execute("tap round_delete");
        Assert.DoesNotContain(lateName, phone.Execute("tap Yes"));
        phone.Execute("type TagEntry " + lateName);     // its place in the saved list is past the end of the emptied one
        Assert.Contains($"\"{lateName}\"", phone.Execute("tap Add"));
        phone.Execute("type TagEntry budget");
        // Adding budget back returns the tags to the saved set, so the page counts as unchanged
        // and no save icon is shown.
        Assert.DoesNotContain("[save_icon_android]", phone.Execute("tap Add"));
        phone.Execute("tap Events");
        phone.Execute("tap save_icon_android");
        // The saved tags must be the original ids 10 and late, not new tags with the same names.
        Assert.Equal(new[] { 10, late }.Order(), ServerPost(id).tags.Order());
        phone.Stop();
    }
}
