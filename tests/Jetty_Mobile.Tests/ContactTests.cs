/*
 * Exercises the contact screens of the app against the shared replacement server: each test opens
 * a fresh, logged-in phone on Contacts and asserts on the text dumps that the host's commands
 * return. Names turns a dump into a comma list of which of the five seeded contacts are shown, so
 * list contents compare as one string, and Walk and Tick reach controls that the host cannot
 * address by name or text. The tests that add users or terms, or change a user directly in
 * app.Store, do it under the store's Sync lock and undo it in a finally block, since the whole App
 * collection shares that store.
 */
using Jetty_Mobile.Helpers.Settings;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using PhoneHost;
using Telerik.Maui.Controls.Compatibility.DataControls;

namespace Jetty_Mobile.Tests;

// Contacts (WordPress users with their tags, subscriptions and groups), filters, detail/edit, email/call/text.
[Collection("App")]
public class ContactTests(AppFixture app)
{
    private Phone OpenContacts()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        phone.Execute("tap Contacts");
        return phone;
    }

    /// <summary>
    /// The seeded contacts in Names' fixed order, which is what an unfiltered list gives.
    /// </summary>
    private const string All = "Ana Silva,Jane Doyle,Mark Ortega,Priya Nair,Tom Becker";

    /// <summary>
    /// Order follows this array, not the screen, so the result tells which contacts are shown, not
    /// their order. For example, a dump showing Priya Nair above Jane Doyle gives "Jane Doyle,Priya
    /// Nair".
    /// </summary>
    private static string Names(string screen) =>
        string.Join(",", new[] { "Ana Silva", "Jane Doyle", "Mark Ortega", "Priya Nair", "Tom Becker" }.Where(n => screen.Contains($"Label \"{n}\"")));

    /// <summary>
    /// RadListView rows are reached through RealizedItems, so only rows the list has already
    /// created are visited; hidden elements are not skipped here.
    /// </summary>
    private static IEnumerable<object> Walk(object element) => new[] { element }.Concat(element switch
    {
        RadListView list => list.RealizedItems.SelectMany(Walk),
        IVisualTreeElement tree => tree.GetVisualChildren().SelectMany(Walk),
        _ => [],
    });

    // The checkbox of a filter row (the host taps the first checkbox only).
    private static string Tick(Phone phone, string filter)
    {
        // First throws if no label has exactly this text.
        var label = Walk(phone.CurrentPage).OfType<Label>().First(l => l.Text == filter);
        // Expects the filter label to sit directly in a Grid holding exactly one CheckBox; any
        // other layout throws here.
        var box = ((Grid)label.Parent).Children.OfType<CheckBox>().Single();
        // Flips the box on the UI loop, so the same call both ticks and unticks.
        MainThread.BeginInvokeOnMainThread(() => box.IsChecked = !box.IsChecked);
        return phone.Execute("show");
    }

    [Fact]
    public void ContactList_AFullPageOffersMore_MoreLoadsTheRest()
    {
        // A random prefix keeps these users apart from the seeded ones and from other runs, and
        // lets the search and the cleanup find exactly them.
        var key = "zz" + Guid.NewGuid().ToString("N")[..6];
        lock (app.Store.Sync)
        {
            // New ids continue after the highest existing one, so none clashes with a seeded user.
            var id = app.Store.Users.Max(u => u.Id);
            // 101 users, one more than fit on a page: the first load shows item [100] but not
            // [101], and Load more fetches the last one.
            for (var i = 1; i <= 101; i++)
                app.Store.Users.Add(new JettyServer.User { Id = id + i, Username = $"{key}{i}", Name = $"Temp {key}{i:000}", FirstName = "Temp",
                    LastName = $"{key}{i:000}", Slug = $"{key}{i}", Email = $"{key}{i}@example.com", Roles = ["poweruser"] });
        }
        try
        {
            var phone = OpenContacts();
            phone.Execute("type AutoSearchBar " + key);
            var screen = phone.Execute("enter AutoSearchBar");
            Assert.Contains("[100]", screen);
            Assert.DoesNotContain("[101]", screen);
            screen = phone.Execute("tap Load more");
            Assert.Contains("[101]", screen);
            Assert.DoesNotContain("Load more", screen);
            phone.Stop();
        }
        finally
        {
            // Removes the temporary users by username prefix even when an assertion fails.
            lock (app.Store.Sync)
                app.Store.Users.RemoveAll(u => u.Username.StartsWith(key));
        }
    }

    [Fact]
    public void ContactList_ShowsContacts_SearchAndPullToRefresh()
    {
        var phone = OpenContacts();
        var screen = phone.Execute("show");
        Assert.StartsWith("== MauiContactListPage \"Contacts\"", screen);
        Assert.Equal(All, Names(screen));
        // A contact row shows its tags and subscriptions joined into one label.
        Assert.Contains("Label \"Press, Daily Digest\"", screen);

        phone.Execute("type AutoSearchBar nair");
        Assert.Equal("Priya Nair", Names(phone.Execute("enter AutoSearchBar")));

        // Changes user 3, the contact the "nair" search leaves, directly on the server, so only
        // the refresh below can show it.
        lock (app.Store.Sync)
            app.Store.FindUser(3)!.Organization = "Riverton Library";
        try
        {
            var list = Walk(phone.CurrentPage).OfType<RadListView>().Single();
            // SendRefreshRequested stands in for the pull gesture; it is queued on the UI loop
            // like other control changes.
            MainThread.BeginInvokeOnMainThread(() => list.SendRefreshRequested());
            screen = phone.Execute("show");
            // The refresh keeps the current search, so only the matching contact is reloaded, now
            // with the new organization.
            Assert.Equal("Priya Nair", Names(screen));
            Assert.Contains("Label \"Riverton Library\"", screen);
        }
        finally
        {
            lock (app.Store.Sync)
                app.Store.FindUser(3)!.Organization = "City of Riverton";
        }
        // Clearing the search text shows all contacts again without an enter.
        Assert.Equal(All, Names(phone.Execute("type AutoSearchBar ")));
        phone.Stop();
    }

    [Fact]
    public void Filters_AnyOrAllOfTagsSubscriptionsGroups_ClearingShowsAllAgain()
    {
        // ten terms that sort first in each list: the seeded ones come past WordPress's first page of 10
        lock (app.Store.Sync)
            foreach (var taxonomy in new[] { "user_tags", "subscriptions", "groups" })
                for (var i = 0; i < 10; i++)
                    app.Store.AddTerm(new JettyServer.Term { Id = app.Store.NewTermId(), Taxonomy = taxonomy, Name = $"aa-filler-{i}", Slug = $"aa-filler-{i}" });
        try
        {
            var phone = OpenContacts();
            // Council Office is one of the seeded terms placed after the fillers, so seeing it
            // shows that the filter lists load past the first page.
            Assert.Contains("JettyLabel \"Council Office\"", phone.Execute("tap Show Filters"));

            // With one filter ticked, only contacts carrying Internal remain.
            Assert.Equal("Jane Doyle,Mark Ortega", Names(Tick(phone, "Internal")));
            var screen = Tick(phone, "Council Office");
            Assert.Equal("Jane Doyle,Mark Ortega,Priya Nair", Names(screen));     // any: Internal or Council Office
            Assert.Contains("Contact can include any Filter selected.", screen);

            // Switch toggles between matching any ticked filter and matching all of them.
            screen = phone.Execute("tap Switch");
            Assert.Contains("Contact must include all Filters selected.", screen);
            Assert.Equal("Mark Ortega", Names(screen));                           // all: Internal and Council Office
            // Unticking Internal leaves only Council Office, which two contacts have.
            Assert.Equal("Mark Ortega,Priya Nair", Names(Tick(phone, "Internal")));
            Assert.Equal(All, Names(Tick(phone, "Council Office")));               // all of nothing: everyone

            // Press and Daily Digest together in "all" mode leave one contact; switching back to
            // "any" widens it to everyone having either.
            Tick(phone, "Press");
            Assert.Equal("Tom Becker", Names(Tick(phone, "Daily Digest")));
            Assert.Equal("Jane Doyle,Mark Ortega,Tom Becker", Names(phone.Execute("tap Switch")));
            // Unticking both filters leaves nothing ticked, and the full list returns.
            Tick(phone, "Press");
            Assert.Equal(All, Names(Tick(phone, "Daily Digest")));
            phone.Stop();
        }
        finally
        {
            // Removes only the filler terms this test added to the contact taxonomies, even when
            // an assertion fails.
            lock (app.Store.Sync)
                app.Store.Terms.RemoveAll(t => t.Name.StartsWith("aa-filler-") && t.Taxonomy != "post_tag");
        }
    }

    /// <summary>
    /// Searches and opens the first row, so the search text must leave the wanted contact at the
    /// top.
    /// </summary>
    private Phone OpenContact(string search)
    {
        var phone = OpenContacts();
        phone.Execute("type AutoSearchBar " + search);
        phone.Execute("enter AutoSearchBar");
        phone.Execute("pick ContactListView 1");
        return phone;
    }

    [Fact]
    public void ContactDetail_EditAndSave_TheServerKeepsIt()
    {
        // A fresh value each run, so the stored position can only match if this save wrote it.
        var position = "Chair " + Guid.NewGuid().ToString("N")[..6];
        var phone = OpenContact("silva");
        Assert.StartsWith("== ContactDetailPage \"Contact Details\"", phone.Execute("show"));
        // These entries have no name, so the host finds each one by the text it shows now and
        // replaces that text.
        phone.Execute("type Chair " + position);
        phone.Execute("type Elm Elm Street Club");
        phone.Execute("type ana.silva@example.org ana@elm.example");
        // A successful save shows no alert, and the save icon is no longer in the dump.
        var screen = phone.Execute("tap save_icon_android");
        Assert.DoesNotContain("ALERT", screen);
        Assert.DoesNotContain("save_icon_android", screen);

        // User 5 is the contact the "silva" search opened; the three edited fields must all be
        // stored.
        var saved = app.Store.FindUser(5)!;
        Assert.Equal((position, "Elm Street Club", "ana@elm.example"), (saved.Position, saved.Organization, saved.Email));
        phone.Execute("back");
        // Entering the search again reloads the list, which must now show the saved organization.
        Assert.Contains("Label \"Elm Street Club\"", phone.Execute("enter AutoSearchBar"));
        phone.Stop();
    }

    [Fact]
    public void ContactDetail_InvalidEmailOrPhoneIsRefused_NothingIsStored()
    {
        var phone = OpenContact("nair");
        phone.Execute("type priya@jetty.site priya-at-jetty");
        var screen = phone.Execute("tap save_icon_android");
        // An invalid email stops the save with an alert, which must be answered before going on.
        Assert.Contains("ALERT: \"Errors Found\" Email Address must be valid", screen);
        phone.Execute("answer OK");

        // Puts the email back and shortens the phone number, so the phone check alone refuses the
        // next save.
        phone.Execute("type priya-at-jetty priya@jetty.site");
        phone.Execute("type 0120 555-01");
        screen = phone.Execute("tap save_icon_android");
        Assert.Contains("ALERT: \"Errors Found\" Phone Number is reuired", screen);
        phone.Execute("answer OK");
        // Neither refused save reached the server: both values are still the seeded ones.
        Assert.Equal(("priya@jetty.site", "+1 555 555 0120"), (app.Store.FindUser(3)!.Email, app.Store.FindUser(3)!.Phone));
        phone.Stop();
    }

    [Fact]
    public void ContactDetail_LeavingWithChangesAsks_UnlessAutoSaveIsOn()
    {
        var phone = OpenContact("nair");
        phone.Execute("type Clerk Senior Clerk");
        var screen = phone.Execute("back");
        // Leaving with unsaved changes opens a popup asking whether to save.
        Assert.Contains("== SaveChangesPopup", screen);
        // Answering No leaves without saving, so the server keeps the old position.
        Assert.Contains("== MauiContactListPage", phone.Execute("tap No"));
        Assert.Equal("Clerk", app.Store.FindUser(3)!.Position);

        // With auto-save on, leaving saves the changes at once and no popup appears.
        AppSettings.AutoSaveChanges = true;
        phone.Execute("pick ContactListView 1");
        phone.Execute("type Clerk Records Clerk");
        Assert.Contains("== MauiContactListPage", phone.Execute("back"));
        Assert.Equal("Records Clerk", app.Store.FindUser(3)!.Position);
        phone.Stop();
    }

    [Fact]
    public void ContactDetail_EmailCallAndText()
    {
        // The contact's tappable images in visual order: email, then call and text for each of the
        // two phone numbers; each tap is logged as a "device:" line.
        var phone = OpenContact("becker");
        Assert.Contains("device: Email.Compose to tom.becker@riverton-gazette.example", AppFixture.TapImage(phone, 1));
        Assert.Contains("device: PhoneDialer.Open +1 555 555 0130", AppFixture.TapImage(phone, 2));
        Assert.Contains("device: Sms.Compose to +1 555 555 0130", AppFixture.TapImage(phone, 3));
        Assert.Contains("device: PhoneDialer.Open +1 555 555 0131", AppFixture.TapImage(phone, 4));
        Assert.Contains("device: Sms.Compose to +1 555 555 0131", AppFixture.TapImage(phone, 5));
        phone.Stop();
    }
}
