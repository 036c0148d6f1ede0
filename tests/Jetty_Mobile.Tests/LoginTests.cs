using Autofac;
using Jetty_Mobile.DeviceDB;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Services.HttpRequestor;
using Jetty_Mobile.Views.Common;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// Login domains, logging in against the replacement server, the main menu, logging out.
[Collection("App")]
public class LoginTests(AppFixture app)
{
    [Fact]
    public void AddLoginDomain_RefusesInvalidAndDuplicate_SavesAndSelectsValid()
    {
        var phone = app.NewPhone();
        phone.Start();
        // "nodot" is refused and the domain selection stays on screen.
        var screen = app.AddDomain(phone, "nodot");
        Assert.Contains("Select Your Domain", screen);
        Assert.Contains("popup shown: ToastPopup: Invalid Domain", screen);

        screen = app.AddDomain(phone, app.Domain);
        Assert.Contains($"Label \"{app.Domain}\"", screen);
        Assert.Contains("#UsernameEntry", screen);
        // The valid domain is kept in the local table and is selected, so the username entry
        // appears.
        Assert.Equal(app.Domain, LocalTables.LoginDomains.GetItemList().Single().DomainName);

        // The same domain a second time is refused, and the table still holds a single row.
        screen = app.AddDomain(phone, app.Domain);
        Assert.Contains("popup shown: ToastPopup: Domain already exists", screen);
        Assert.Single(LocalTables.LoginDomains.GetItemList());
        phone.Stop();
    }

    [Fact]
    public void PickSavedDomain_DeleteOneAfterConfirm()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.AddDomain(phone, "other.example.com");
        app.AddDomain(phone, app.Domain);

        phone.Execute("tap this");
        // Row 2 of the saved domains is other.example.com.
        var screen = phone.Execute("pick DomainListView 2");
        Assert.Contains("Label \"other.example.com\"", screen);

        phone.Execute("tap this");
        // The second image opens the delete confirmation, and Yes removes that domain from the
        // screen and the table.
        screen = AppFixture.TapImage(phone, 2);
        Assert.Contains("== MessagePopup", screen);
        Assert.Contains("Are you sure you want to delete this item?", screen);
        screen = phone.Execute("tap Yes");
        Assert.DoesNotContain("other.example.com", screen);
        Assert.Contains(app.Domain, screen);
        Assert.Equal(app.Domain, LocalTables.LoginDomains.GetItemList().Single().DomainName);
        phone.Stop();
    }

    [Fact]
    public void LogIn_EmptyOrWrongPasswordIsRefused_RightOneShowsTheMainMenu()
    {
        var phone = app.NewPhone();
        phone.Start();
        // With an empty password, Continue isn't offered, so the tap fails and the login page
        // stays.
        var screen = app.LogIn(phone, "");
        Assert.StartsWith("! nothing named or showing 'Continue'\n== LoginPage", screen);

        phone.Execute("type PasswordEntry wrong");
        screen = phone.Execute("tap Continue");
        Assert.Contains("ALERT: \"Login Failed\" You are not authorized to perform this action.", screen);
        phone.Execute("answer Ok");

        phone.Execute("type PasswordEntry jetty-pass-1");
        screen = phone.Execute("tap Continue");
        Assert.Contains("== MauiMainMenu \"Main Menu\"", screen);
        Assert.True(AppSettings.IsLoggedIn);
        Assert.Equal("Jane Doyle", AppSettings.UserFullName);
        Assert.NotEmpty(AppSettings.AccessToken);
        // The token is set, but it is not kept in Preferences under "AccessToken".
        Assert.False(Preferences.Default.ContainsKey("AccessToken"));
        // Logging in also fills the local talking point categories.
        Assert.NotEmpty(LocalTables.TalkingPointCategories.GetItemList());
        phone.Stop();
    }

    [Fact]
    public void Password_ShowHide_AndForgotPasswordOpensTheLostPasswordPage()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.AddDomain(phone, app.Domain);
        var screen = phone.Execute("type PasswordEntry secret");
        Assert.Contains("#PasswordEntry \"******\"", screen);
        screen = phone.Execute("tap eyeball_dark");
        Assert.Contains("#PasswordEntry \"secret\"", screen);

        screen = phone.Execute("tap Lost your password?");
        Assert.Contains($"device: Browser.Open https://{app.Domain}/login?action=lostpassword", screen);
        phone.Stop();
    }

    [Fact]
    public void MainMenu_EachItemOpensItsFeature()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        foreach (var (item, page) in new[] { ("Talking Points", "MauiTalkingPointList"), ("Templates", "MauiTemplateList"),
            ("Checklists", "MauiChecklistPage"), ("Notes", "MauiNoteList"), ("Inquiry Management", "MauiInquiryListPage"),
            ("Posts", "MauiPostListPage"), ("News Feed", "NewsFeedPage"), ("Contacts", "MauiContactListPage") })
        {
            // StartsWith: each feature's page must be the top of the screen, and back must return
            // to the main menu.
            Assert.StartsWith("== " + page, phone.Execute("tap " + item));
            Assert.StartsWith("== MauiMainMenu", phone.Execute("back"));
        }
        phone.Stop();
    }

    [Fact]
    public void LogOut_FromBackButtonSideMenuOrRejectedToken_AndRestart()
    {
        var phone = app.NewPhone();
        phone.Start();
        app.LogIn(phone);
        // Back from the main menu asks first; Yes logs out.
        Assert.Contains("== MessagePopup", phone.Execute("back"));
        Assert.StartsWith("== LoginPage", phone.Execute("tap Yes"));

        phone.Execute("type UsernameEntry jane");
        phone.Execute("type PasswordEntry jetty-pass-1");
        phone.Execute("tap Continue");
        var screen = phone.Execute("tap menu");
        Assert.Contains("\"Logout\"", screen);
        // Row 12 of the side menu is Logout.
        Assert.StartsWith("== LoginPage", phone.Execute("pick MenuList 12"));

        phone.Execute("type UsernameEntry jane");
        phone.Execute("type PasswordEntry jetty-pass-1");
        phone.Execute("tap Continue");
        phone.Stop();
        // A new Phone after a login starts straight on the main menu, without logging in again.
        phone = new Phone();
        Assert.Contains("== MauiMainMenu \"Main Menu\"", phone.Start());

        // the requester sends its own token: once the site refuses it, the app logs out
        App.Container.Resolve<IHttpRequester>().SetToken("no-longer-valid");
        Assert.StartsWith("== LoginPage", phone.Execute("tap Talking Points"));
        phone.Stop();

        // A stored login whose token the site refuses must end on the login page at start-up.
        AppSettings.AccessToken = "no-longer-valid";
        App.Container.Resolve<IHttpRequester>().SetToken(AppSettings.AccessToken);
        Preferences.Default.Set("IsLoggedIn", true);
        phone = new Phone();
        Assert.Contains("== LoginPage", phone.Start());
        phone.Stop();
    }
}
