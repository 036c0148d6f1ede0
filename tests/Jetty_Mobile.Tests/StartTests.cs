/*
 * Startup and local-database tests. The phone's Start shows the splash page and then the login
 * page, and adding a domain brings up username and password entries that echo what is typed.
 * Dropping the UserSetting table and then constructing a LocalDB must leave that table present and
 * empty, with LastErrorMessage reading "DBOK".
 */
using Jetty_Mobile.DeviceDB.DBAdmin.Entities;
using Jetty_Mobile.DeviceDB.DBServices;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// The app starts as the phone starts it: the splash page, then the login page, whose entries take what is typed.
[Collection("App")]
public class StartTests(AppFixture app)
{
    [Fact]
    public void AppStartsToTheLoginPage()
    {
        var phone = app.NewPhone();
        // Start returns the dumps of both screens it passes through, so the splash and login pages
        // are checked on the same string.
        var screen = phone.Start();
        Assert.Contains("== SplashPage", screen);
        Assert.Contains("== LoginPage", screen);
        Assert.Contains("Select Your Domain", screen);

        phone.Execute("tap Select Your Domain");
        phone.Execute("tap Add New Domain");
        phone.Execute("type NameEntry localhost:5443/jetty.site");
        screen = phone.Execute("tap Ok");
        Assert.Contains("JettyEntry #UsernameEntry", screen);
        Assert.Contains("JettyEntry #PasswordEntry", screen);

        screen = phone.Execute("type UsernameEntry jane");
        Assert.Contains("#UsernameEntry \"jane\"", screen);
        screen = phone.Execute("type PasswordEntry jetty-pass-1");
        Assert.Contains("Button #ContinueButton \"Continue\"", screen);
        phone.Stop();
    }

    [Fact]
    public void LocalDB_HasItsTablesOnceConstructed()
    {
        // The table is dropped first, so the empty query only succeeds if constructing LocalDB
        // creates the table again.
        App.DB.DropDBTable<UserSetting>();
        var db = new LocalDB();
        Assert.Empty(db.GetConnection().Table<UserSetting>().ToList());
        Assert.Equal("DBOK", db.LastErrorMessage);
    }
}
