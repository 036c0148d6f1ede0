/*
 * Drives the inquiry screens of a simulated phone against an in-memory server store shared through
 * the App collection fixture, then checks both the rendered screen text and what the store saved.
 * Each test seeds its own inquiries with NewInquiry, whose titles carry a fresh key, so a search
 * through OpenList or OpenInquiry finds only that test's rows. Every read or write of app.Store
 * goes under app.Store.Sync. Tests that change the global AppSettings put the old value back in a
 * finally block, because later tests share those settings.
 */
using System.Text.Json.Nodes;
using Autofac;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services.Inquiry;
using Jetty_Mobile.ViewModels.Inquiry;
using JettyServer;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// Inquiries — the list by status, an inquiry's details, status/owner/categories, tags, activities, the contact.
[Collection("App")]
public class InquiryTests(AppFixture app)
{
    /// <summary>
    /// "Inq" plus the first 8 hex digits of a new GUID, so each test gets its own search key and
    /// does not match inquiries left in the shared store by other tests.
    /// </summary>
    private static string NewKey() => "Inq" + Guid.NewGuid().ToString("N")[..8];

    // An inquiry on the server (the app can't create one): contact 4 is Tom Becker, who has a mobile number.
    private PostItem NewInquiry(string title, string status = "Open", int owner = 1, params (string Type, string Content, string Date)[] activities)
    {
        // The whole build-and-add runs under the store's lock, the same lock every other store
        // access in these tests takes.
        lock (app.Store.Sync)
        {
            // Seeds owner, contact 4, tag 10 and category 31; the detail tests read these back on
            // screen as the owner's name, the tag "budget" and the checked "Resident" category.
            var item = new PostItem
            {
                Id = app.Store.NewPostId(), Type = "inquiries", Title = title, Content = "About " + title, Author = 1,
                Owner = owner, Contact = 4, InquiryStatus = status, InquiryDateTime = DateTime.UtcNow,
                Terms = { ["post_tag"] = [10], ["inquiry_category"] = [31] },
            };
            // Each tuple becomes an activity through InquiryRoutes.SeedActivity with its own type,
            // content and date, so tests can check the history order by date.
            foreach (var (type, content, date) in activities)
                item.Activities.Add(InquiryRoutes.SeedActivity(app.Store, item, new JsonObject { ["type"] = type, ["content"] = content, ["date"] = date }));
            app.Store.AddPost(item);
            return item;
        }
    }

    // The inquiry list, searched for the key.
    private Phone OpenList(string key)
    {
        // Starts a fresh phone and logs in before opening the menu row, then submits the key in
        // the search bar so the list holds only inquiries whose title matches it.
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        phone.Execute("tap Inquiry Management");
        phone.Execute("type AutoSearchBar " + key);
        phone.Execute("enter AutoSearchBar");
        return phone;
    }

    private Phone OpenInquiry(PostItem inquiry)
    {
        var phone = OpenList(inquiry.Title);
        // The search text is the inquiry's unique title, so row 1 of the filtered list is this
        // inquiry.
        phone.Execute("pick ItemListView 1");
        return phone;
    }

    private PostItem Saved(PostItem inquiry)
    {
        // Reads the stored copy back by type and id; the "!" assumes the post is still in the
        // store.
        lock (app.Store.Sync)
            return app.Store.FindPost("inquiries", inquiry.Id)!;
    }

    /// <summary>
    /// Seeds one inquiry in each of three statuses. Tab 2 must show only Open, tab 3 only Hold ("On
    /// Hold") and tab 4 only Closed.
    /// </summary>
    [Fact]
    public void List_TabsFilterByStatus_PullToRefreshShowsNewOnes()
    {
        var key = NewKey();
        NewInquiry(key + " open");
        NewInquiry(key + " held", "Hold");
        NewInquiry(key + " closed", "Closed");
        var phone = OpenList(key);
        var screen = phone.Execute("show");
        Assert.Contains("tabs: (1) *All* (2) Open (3) On Hold (4) Closed", screen);
        Assert.Contains(key + " open", screen);
        Assert.Contains(key + " held", screen);
        Assert.Contains(key + " closed", screen);

        screen = phone.Execute("pick inquiryTabView 2");
        Assert.Contains(key + " open", screen);
        Assert.DoesNotContain(key + " held", screen);
        screen = phone.Execute("pick inquiryTabView 3");
        Assert.Contains(key + " held", screen);
        Assert.DoesNotContain(key + " open", screen);
        screen = phone.Execute("pick inquiryTabView 4");
        Assert.Contains(key + " closed", screen);
        Assert.DoesNotContain(key + " held", screen);

        // Added after the list is on screen, so it only appears once the list is refreshed; the
        // refresh keeps tab 4 selected.
        NewInquiry(key + " closed later", "Closed");
        screen = phone.Execute("refresh ItemListView");
        Assert.Contains("(4) *Closed*", screen);
        Assert.Contains(key + " closed later", screen);
        phone.Stop();
    }

    [Fact]
    public void List_FullPageOffersMore_MoreLoadsTheRest()
    {
        var key = NewKey();
        // 101 matching inquiries: the first page shows rows up to [100], Load More brings row
        // [101], and the button goes once nothing is left.
        for (int i = 0; i < 101; i++)
            NewInquiry($"{key} number {i}");
        var phone = OpenList(key);
        var screen = phone.Execute("show");
        Assert.Contains("[100]", screen);
        Assert.DoesNotContain("[101]", screen);
        screen = phone.Execute("tap Load More Items");
        Assert.Contains("[101]", screen);
        Assert.DoesNotContain("Load More Items", screen);
        phone.Stop();
    }

    [Fact]
    public void Open_ShowsContactStatusOwnerTagsCategoriesAndActivities_SortToggles()
    {
        // Owner 2 and two activities one day apart; the later "Then a reply" must be listed above
        // "First note" until the sort icon is tapped.
        var inquiry = NewInquiry(NewKey(), "Hold", 2, ("comment", "First note", "2024-05-01T10:00:00"), ("logged-response", "Then a reply", "2024-05-02T10:00:00"));
        var phone = OpenInquiry(inquiry);
        var screen = phone.Execute("show");
        Assert.Contains("== InquiryDetailPage", screen);
        Assert.Contains("Label \"Tom Becker\"", screen);
        Assert.Contains("About " + inquiry.Title, screen);
        Assert.True(screen.IndexOf("Then a reply") < screen.IndexOf("First note"), "newest first");

        screen = phone.Execute("tap icons8_sortdescending_30_black");
        Assert.True(screen.IndexOf("First note") < screen.IndexOf("Then a reply"), "oldest first");

        // Tab 2 holds status and owner, tab 3 tags and categories; the checkboxes reflect the
        // seeded category 31 ("Resident") but not "Media".
        screen = phone.Execute("pick JettyTabView 2");
        Assert.Contains("picked \"Hold\"", screen);
        Assert.Contains("Label \"Mark Ortega\"", screen);
        screen = phone.Execute("pick JettyTabView 3");
        Assert.Contains("JettyLabel \"budget\"", screen);
        Assert.Contains("JettyCheckbox [x]\n    JettyLabel \"Resident\"", screen);
        Assert.Contains("JettyCheckbox [ ]\n    JettyLabel \"Media\"", screen);
        phone.Stop();
    }

    [Fact]
    public void ChangeStatusOwnerAndCategory_SaveStoresThem()
    {
        var inquiry = NewInquiry(NewKey());
        var phone = OpenInquiry(inquiry);
        phone.Execute("pick JettyTabView 2");
        // Picker item 3 is "Hold", as the stored status below shows; any change makes the save
        // icon appear on the toolbar.
        var screen = phone.Execute("pick JettyPicker 3");
        Assert.Contains("[save_icon_android]", screen);

        // Tapping the current owner's name (owner 1 is shown as Jane Doyle) opens the user picker;
        // searching "mark" filters her out, and row 1 becomes the new owner.
        screen = phone.Execute("tap Jane Doyle");
        Assert.Contains("== MauiUserSelectPopup", screen);
        Assert.Contains("Select Owner", screen);
        phone.Execute("type AutoSearchBar mark");
        screen = phone.Execute("enter AutoSearchBar");
        Assert.DoesNotContain("Jane Doyle", screen);
        screen = phone.Execute("pick ItemListView 1");
        Assert.Contains("Label \"Mark Ortega\"", screen);

        phone.Execute("pick JettyTabView 3");
        // Checking "Media" adds category 30 next to the seeded 31, so the stored list must be [30,
        // 31].
        phone.Execute("tap Media");
        screen = phone.Execute("tap save_icon_android");
        Assert.DoesNotContain("[save_icon_android]", screen);
        var saved = Saved(inquiry);
        Assert.Equal(("Hold", 2), (saved.InquiryStatus, saved.Owner));
        Assert.Equal([30, 31], saved.TermIds("inquiry_category").Order());
        phone.Stop();
    }

    [Fact]
    public void Leaving_WithChangesAsks_NoDiscards_AutoSaveSavesWithoutAsking()
    {
        var inquiry = NewInquiry(NewKey());
        var phone = OpenInquiry(inquiry);
        phone.Execute("pick JettyTabView 2");
        // Picker item 4 is "Closed". Leaving with an unsaved change asks first, and "No" drops the
        // change, so the store still has "Open".
        phone.Execute("pick JettyPicker 4");
        var screen = phone.Execute("back");
        Assert.Contains("== SaveChangesPopup", screen);
        screen = phone.Execute("tap No");
        Assert.Contains("== MauiInquiryListPage", screen);
        Assert.Equal("Open", Saved(inquiry).InquiryStatus);

        // A global setting; the finally block turns it off again so other tests still get the save
        // prompt.
        AppSettings.AutoSaveChanges = true;
        try
        {
            // The list is still searched for this inquiry, so row 1 opens it again; with auto save
            // on, back stores "Closed" without asking.
            phone.Execute("pick ItemListView 1");
            phone.Execute("pick JettyTabView 2");
            phone.Execute("pick JettyPicker 4");
            screen = phone.Execute("back");
            Assert.Contains("== MauiInquiryListPage", screen);
            Assert.Equal("Closed", Saved(inquiry).InquiryStatus);
        }
        finally
        {
            AppSettings.AutoSaveChanges = false;
        }
        phone.Stop();
    }

    [Fact]
    public void Save_InquiryWithoutOwner_StoresTheStatus()
    {
        // Owner 0 gives an inquiry with no owner; saving a new status must store it and leave the
        // owner at 0.
        var inquiry = NewInquiry(NewKey(), owner: 0);
        var phone = OpenInquiry(inquiry);
        phone.Execute("pick JettyTabView 2");
        phone.Execute("pick JettyPicker 3");
        var screen = phone.Execute("tap save_icon_android");
        Assert.DoesNotContain("[save_icon_android]", screen);
        Assert.Equal(("Hold", 0), (Saved(inquiry).InquiryStatus, Saved(inquiry).Owner));
        phone.Stop();
    }

    [Fact]
    public async Task Save_NewInquiry_IsCreatedOnTheServer()
    {
        var key = NewKey();
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        // The view model is built directly, with no page, once the phone is started and logged in;
        // the new inquiry must then exist exactly once in the store under its title.
        var viewModel = new InquiryDetailPageViewModel(null);
        viewModel.EditItem.title = key;
        Assert.Equal(AppStrings.SaveData_Ok, await viewModel.SaveData());
        lock (app.Store.Sync)
            Assert.Single(app.Store.Posts, p => p.Type == "inquiries" && p.Title == key);
        phone.Stop();
    }

    [Fact]
    public void Categories_ARefreshThatFails_KeepsTheCachedOnes()
    {
        var inquiry = NewInquiry(NewKey());
        var phone = OpenList(inquiry.Title);
        var domain = AppSettings.CurrentDomain;
        // Port 1 on localhost is not served, so the category download fails; the real domain is
        // restored in finally before the phone uses the site again.
        AppSettings.CurrentDomain = "localhost:1/jetty.site";   // the site can't be reached
        try
        {
            // Called through the app's Autofac container and waited on synchronously; the test
            // passes only if the failed call leaves the categories already cached.
            App.Container.Resolve<IInquiryService>().DownloadInquiryCategoryList().GetAwaiter().GetResult();
        }
        finally
        {
            AppSettings.CurrentDomain = domain;
        }
        phone.Execute("pick ItemListView 1");
        var screen = phone.Execute("pick JettyTabView 3");
        Assert.Contains("JettyCheckbox [x]\n    JettyLabel \"Resident\"", screen);
        Assert.Contains("JettyLabel \"Media\"", screen);
        phone.Stop();
    }

    [Fact]
    public void Tags_ExistingIsMatched_NewIsCreated_DeletedGoes_DuplicateRefused()
    {
        var inquiry = NewInquiry(NewKey());
        var newTag = "t" + inquiry.Title.ToLowerInvariant();
        var phone = OpenInquiry(inquiry);
        phone.Execute("pick JettyTabView 3");
        // "Budget" differs from the inquiry's existing "budget" tag only in case and is still
        // refused as a duplicate.
        phone.Execute("type JettyEntry Budget");
        var screen = phone.Execute("tap Add");
        Assert.Contains("ALERT: \"An error occured while saving\" Tag already exists", screen);
        phone.Execute("answer Ok");

        // "parks" already exists on the server as term 12, while newTag ("t" plus the lowercased
        // title) does not; tapping the delete icon then removes "budget".
        phone.Execute("type JettyEntry parks");
        phone.Execute("tap Add");
        phone.Execute("type JettyEntry " + newTag);
        phone.Execute("tap Add");
        screen = phone.Execute("tap round_delete");
        Assert.Contains("Are you sure you want to delete this item?", screen);
        screen = phone.Execute("tap Yes");
        Assert.DoesNotContain("\"budget\"", screen);
        Assert.Contains($"JettyLabel \"{newTag}\"", screen);

        phone.Execute("tap save_icon_android");
        lock (app.Store.Sync)
        {
            // After saving, newTag exists as a new post_tag term, "parks" is still a single term,
            // and the inquiry's tags are exactly 12 plus the new id.
            var created = app.Store.Terms.Single(t => t.Taxonomy == "post_tag" && t.Name == newTag);
            Assert.Single(app.Store.Terms, t => t.Taxonomy == "post_tag" && t.Name == "parks");
            Assert.Equal([12, created.Id], Saved(inquiry).TermIds("post_tag").Order());
        }
        phone.Stop();
    }

    [Fact]
    public void AddActivity_TemplateInsertedAndSent_ShowsInTheHistory()
    {
        var inquiry = NewInquiry(NewKey());
        var phone = OpenInquiry(inquiry);
        // Two picks through the template lists lead back to the detail page with the activity
        // editor shown.
        phone.Execute("tap Add");
        phone.Execute("tap Select Template");
        phone.Execute("pick ItemListView 1");
        var screen = phone.Execute("pick ItemListView 1");
        Assert.Contains("== InquiryDetailPage", screen);
        Assert.Contains("JettyEditor #ActivityEditor \"", screen);

        // The stored content equals exactly the typed text. The history labels the activity with
        // the logged-in user's name, and the editor closes after sending.
        phone.Execute("type ActivityEditor Called back about the stream.");
        screen = phone.Execute("tap Save");
        Assert.Contains("Label \"Comment By Jane Doyle\"", screen);
        Assert.Contains("Label \"Called back about the stream.\"", screen);
        Assert.DoesNotContain("#ActivityEditor", screen);
        Assert.Equal("Called back about the stream.", Saved(inquiry).Activities.Single()["item"]!["content"]!.ToString());
        phone.Stop();
    }

    [Fact]
    public void AddActivity_EmptyIsRefused_SendResponseAndCloseClosesTheInquiry()
    {
        var inquiry = NewInquiry(NewKey());
        var phone = OpenInquiry(inquiry);
        phone.Execute("tap Add");
        // Saving an empty activity leaves the editor showing its placeholder and sends nothing to
        // the server.
        var screen = phone.Execute("tap Save");
        Assert.Contains("#ActivityEditor placeholder", screen);
        Assert.Empty(Saved(inquiry).Activities);

        // Activity type 4 is stored as "email-and-close": sending it closes the inquiry and
        // returns to the list.
        phone.Execute("pick ActivityPicker 4");
        phone.Execute("type ActivityEditor It is fixed now.");
        screen = phone.Execute("tap Save");
        Assert.Contains("== MauiInquiryListPage", screen);
        var saved = Saved(inquiry);
        Assert.Equal("Closed", saved.InquiryStatus);
        Assert.Contains(saved.Activities, a => a["item"]!["type"]!.ToString() == "email-and-close" && a["item"]!["content"]!.ToString() == "It is fixed now.");
        phone.Stop();
    }

    [Fact]
    public void AddActivity_SendResponseMarksItResponded_ALaterSaveKeepsThatStatus()
    {
        var inquiry = NewInquiry(NewKey());
        var phone = OpenInquiry(inquiry);
        phone.Execute("tap Add");
        // Activity type 3 sets the status to "Responded"; the later tag save must keep that status
        // rather than the "Open" loaded earlier.
        phone.Execute("pick ActivityPicker 3");
        phone.Execute("type ActivityEditor The hearing will be streamed.");
        phone.Execute("tap Save");
        Assert.Contains("picked \"Responded\"", phone.Execute("pick JettyTabView 2"));

        phone.Execute("pick JettyTabView 3");
        phone.Execute("type JettyEntry parks");
        phone.Execute("tap Add");
        phone.Execute("tap save_icon_android");
        var saved = Saved(inquiry);
        Assert.Equal("Responded", saved.InquiryStatus);
        Assert.Equal([10, 12], saved.TermIds("post_tag").Order());
        phone.Stop();
    }

    [Fact]
    public void Contact_CallAndDetailsPopupLinks()
    {
        var inquiry = NewInquiry(NewKey());
        User tom;
        // Copied under the lock, so the contact's phone, email and SMS values can be used after
        // the lock is released.
        lock (app.Store.Sync)
            tom = app.Store.FindUser(4)!.Clone();
        var phone = OpenInquiry(inquiry);
        var screen = phone.Execute("tap phoneicon");
        Assert.Contains("device: PhoneDialer.Open " + tom.Phone, screen);

        screen = phone.Execute("tap icons8_info_26");
        Assert.Contains("== ContactDetailsPopup", screen);
        Assert.Contains("#MobileNumberLink", screen);
        screen = phone.Execute("tap " + tom.Email);
        Assert.Contains("device: Email.Compose to " + tom.Email, screen);
        // The SMS link also goes through PhoneDialer.Open, using the contact's SMS number; the
        // popup's back icon returns to the detail page.
        screen = phone.Execute("tap " + tom.Sms);
        Assert.Contains("device: PhoneDialer.Open " + tom.Sms, screen);
        Assert.Contains("== InquiryDetailPage", phone.Execute("tap back_icon_android"));
        phone.Stop();
    }
}
