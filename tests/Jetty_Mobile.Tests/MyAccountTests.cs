/*
 * Tests the My Account page of a simulated phone, which is reached through the side menu, for the
 * logged-in user whose server record Jane() reads. Reopen finds the menu row by its label, so the
 * tests do not depend on where that row sits. The tests check that edits reach the server store,
 * that leaving with changes prompts unless auto save is on, and that invalid input sends nothing.
 * They also check that the auto-save switch writes both AppSettings and the local user-settings
 * table, and that Refresh Cache pulls a category added on the server into the local table.
 */
using System.Text.RegularExpressions;
using Jetty_Mobile.DeviceDB;
using Jetty_Mobile.Helpers.Settings;
using JettyServer;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// My account (view, edit and save), the auto-save setting, refreshing the local cache.
[Collection("App")]
public class MyAccountTests(AppFixture app)
{
    /// <summary>
    /// A fresh phone, logged in, then opened on My Account through the side menu.
    /// </summary>
    private Phone OpenMyAccount()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        return Reopen(phone);
    }

    // The side menu's "My Account" row, by its number on the screen (the menu may be open already).
    private static Phone Reopen(Phone phone)
    {
        var menu = phone.Execute("show");
        // Opens the side menu only when it is not already on screen.
        if (!menu.StartsWith("== MauiSideMenu"))
            menu = phone.Execute("tap menu");
        // Captures the bracketed row number in front of the "My Account" image and label; for
        // example "[5] Image "x" JettyLabel "My Account"" gives "5". Single fails if the row is
        // missing or appears twice.
        var row = Regex.Matches(menu, @"\[(\d+)\]\s+Image ""[^""]*""\s+JettyLabel ""My Account""").Single().Groups[1].Value;
        Assert.StartsWith("== MyAccountPage \"My Account\"", phone.Execute("pick MenuList " + row));
        return phone;
    }

    /// <summary>
    /// The logged-in user's record in the server store, found by username.
    /// </summary>
    private User Jane() => app.Store.Users.Single(u => u.Username == "jane");

    [Fact]
    public void View_ShowsTheLoggedInUsersDetails()
    {
        var phone = OpenMyAccount();
        var screen = phone.Execute("show");
        var jane = Jane();
        Assert.Contains("#FirstNameEntry \"Jane\"", screen);
        Assert.Contains("#LastNameEntry \"Doyle\"", screen);
        Assert.Contains($"#EmailEntry \"{jane.Email}\"", screen);
        Assert.Contains($"#PhoneEntry \"{jane.Phone}\"", screen);
        Assert.Contains($"#SmsEntry \"{jane.Sms}\"", screen);
        Assert.Contains($"#OrganizationEntry \"{jane.Organization}\"", screen);
        Assert.Contains($"#PositionEntry \"{jane.Position}\"", screen);
        phone.Stop();
    }

    [Fact]
    public void EditAndSave_ServerStoresIt_ReopeningShowsIt()
    {
        var phone = OpenMyAccount();
        // Any edit adds the save icon to the toolbar; once saved, only the menu button is left.
        var screen = phone.Execute("type PositionEntry Press Officer (toolbar)");
        Assert.Contains("toolbar: [menu] [save_icon_android]", screen);
        screen = phone.Execute("tap save_icon_android");
        Assert.Contains("toolbar: [menu]\n", screen);
        Assert.Equal("Press Officer (toolbar)", Jane().Position);

        screen = Reopen(phone).Execute("show");
        Assert.Contains("#PositionEntry \"Press Officer (toolbar)\"", screen);
        phone.Stop();
    }

    [Fact]
    public void LeavingWithUnsavedChanges_PopupYesSaves_NoRestoresTheSavedValues_BackShowsTheMainMenu()
    {
        var phone = OpenMyAccount();
        phone.Execute("type OrganizationEntry Riverton Popup Yes");
        // Opening the menu with unsaved changes asks first: "Yes" stores the edit, while "No"
        // keeps the stored value and reopening shows it.
        Assert.Contains("== SaveChangesPopup", phone.Execute("tap menu"));
        phone.Execute("tap Yes");
        Assert.Equal("Riverton Popup Yes", Jane().Organization);

        Reopen(phone).Execute("type OrganizationEntry Riverton Popup No");
        phone.Execute("tap menu");
        phone.Execute("tap No");
        Assert.Equal("Riverton Popup Yes", Jane().Organization);
        Assert.Contains("#OrganizationEntry \"Riverton Popup Yes\"", Reopen(phone).Execute("show"));

        // the back button: my account is the menu's own page, so Yes saves and shows the main menu, no please-wait left
        phone.Execute("type OrganizationEntry Riverton Back Yes");
        // The back button also asks; "Yes" saves and lands on the main menu.
        Assert.Contains("== SaveChangesPopup", phone.Execute("back"));
        Assert.StartsWith("== MauiMainMenu", phone.Execute("tap Yes"));
        Assert.Equal("Riverton Back Yes", Jane().Organization);
        phone.Stop();
    }

    [Fact]
    public void InvalidEmailOrPhone_IsRefusedWithTheMessage_AndNothingIsSent()
    {
        var phone = OpenMyAccount();
        var email = Jane().Email;
        phone.Execute("type EmailEntry not-an-email");
        phone.Execute("type PhoneEntry call me");
        var screen = phone.Execute("tap save_icon_android");
        // Both errors appear in one alert, and the server still holds the old email and phone.
        Assert.Contains("ALERT: \"Errors Found\" Email Address must be valid\nPhone Number is reuired", screen);
        phone.Execute("answer Ok");
        Assert.Equal(email, Jane().Email);
        Assert.NotEqual("call me", Jane().Phone);
        phone.Stop();
    }

    [Fact]
    public void AutoSave_TurnedOnIsStored_DetailPageSavesWithoutAsking_UndoRestores()
    {
        var phone = OpenMyAccount();
        try
        {
            // Tapping the auto-save row turns it on in AppSettings and in the local settings table
            // for the current user.
            var screen = phone.Execute("tap Auto Save");
            Assert.Contains("#AutoSaveSwitch (on)", screen);
            Assert.True(AppSettings.AutoSaveChanges);
            Assert.True(LocalTables.UserSettings.GetAutoSave(AppSettings.UserID));

            screen = phone.Execute("type PositionEntry Undone Position");
            // With auto save on, the toolbar offers undo instead of save; confirming undo removes
            // the typed text.
            Assert.Contains("toolbar: [menu] [undo_icon_android]", screen);
            phone.Execute("tap undo_icon_android");
            screen = phone.Execute("tap Yes");
            Assert.DoesNotContain("Undone Position", screen);

            phone.Execute("type SmsEntry +1 555 555 0199");
            // With auto save on, leaving through the menu stores the SMS number without the save
            // prompt.
            screen = phone.Execute("tap menu");
            Assert.DoesNotContain("SaveChangesPopup", screen);
            Assert.Equal("+1 555 555 0199", Jane().Sms);
            phone.Execute("tap menu");

            // Turning the switch off must clear both stores again.
            screen = phone.Execute("tap AutoSaveSwitch");
            Assert.Contains("#AutoSaveSwitch (off)", screen);
            Assert.False(AppSettings.AutoSaveChanges);
            Assert.False(LocalTables.UserSettings.GetAutoSave(AppSettings.UserID));
        }
        finally
        {
            // the setting outlives the phone (login reads it): leave it off for the other tests
            LocalTables.UserSettings.SetAutoSave(AppSettings.UserID, false);
            AppSettings.AutoSaveChanges = false;
            phone.Stop();
        }
    }

    [Fact]
    public void RefreshCache_BringsACategoryAddedOnTheServer()
    {
        var phone = OpenMyAccount();
        lock (app.Store.Sync)
        {
            // Added to the server store only; the local table must not have it until Refresh Cache
            // runs.
            app.Store.AddTerm(new Term { Id = app.Store.NewTermId(), Taxonomy = "category", Name = "Refresh Cache Category", Slug = "refresh-cache-category" });
        }
        Assert.DoesNotContain(LocalTables.PostCategories.GetItemList(), c => c.CategoryName == "Refresh Cache Category");

        var screen = phone.Execute("tap Refresh Cache");
        // The phone shows the refresh result in an alert; answering it returns to the My Account
        // page.
        Assert.Contains("ALERT: \"Jetty & Me\" Cache has been updated", screen);
        screen = phone.Execute("answer Ok");
        Assert.Contains("Button \"Refresh Cache\"", screen);
        Assert.Contains(LocalTables.PostCategories.GetItemList(), c => c.CategoryName == "Refresh Cache Category");
        phone.Stop();
    }
}
