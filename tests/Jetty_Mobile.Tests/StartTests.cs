using PhoneHost;

namespace Jetty_Mobile.Tests;

// The app starts as the phone starts it: the splash page, then the login page, whose entries take what is typed.
[Collection("App")]
public class StartTests
{
    [Fact]
    public void AppStartsToTheLoginPage()
    {
        Environment.SetEnvironmentVariable("JETTY_APP_DATA", Directory.CreateTempSubdirectory("jetty-start").FullName);
        var phone = new Phone();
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
        Assert.Contains("Button #ContinueButton \"Continue\"", screen);
        phone.Stop();
    }
}
