using System.Net;
using System.Net.Sockets;
using Jetty_Mobile.DeviceDB;
using Microsoft.AspNetCore.Builder;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using PhoneHost;

namespace Jetty_Mobile.Tests;

// All app tests share one process-wide app data folder (the app reads it once) and one replacement server on a free port.
[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<AppFixture>
{
}

/// <summary>
/// Created once for all tests in the "App" collection. The constructor sets JETTY_APP_DATA to a new
/// temp folder before any test starts the app, because the app reads that folder only once per
/// process.
/// </summary>
public sealed class AppFixture : IAsyncLifetime
{
    private WebApplication _server;

    public string Domain { get; private set; }

    // The server's data, for a test to set up what the app can't create (e.g. a site without media monitoring).
    public JettyServer.JettyStore Store => (JettyServer.JettyStore)_server.Services.GetService(typeof(JettyServer.JettyStore));

    public AppFixture()
    {
        Environment.SetEnvironmentVariable("JETTY_APP_DATA", Directory.CreateTempSubdirectory("jetty-tests").FullName);
    }

    public async Task InitializeAsync()
    {
        // Binding port 0 lets the OS pick a free port. The probe is stopped again so the server
        // can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = JettyServer.JettyServerApp.Build(["--urls", $"https://localhost:{port}"]);
        await _server.StartAsync();
        Domain = $"localhost:{port}/jetty.site";
        // the news feed's Notified address points at this machine's replacement server
        Environment.SetEnvironmentVariable("JETTY_NOTIFIED_URL", $"https://localhost:{port}/api/listen/mentions/");
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    // A phone as after a fresh install: no preferences, no saved login domains.
    public Phone NewPhone()
    {
        // Preferences and the login-domain table are shared by every test in the process. Each
        // test starts from NewPhone so that nothing is left over from an earlier one.
        Preferences.Default.Clear();
        LocalTables.LoginDomains.ClearTableContents();
        return new Phone();
    }

    public string AddDomain(Phone phone, string domain)
    {
        phone.Execute("tap this");
        phone.Execute("tap Add New Domain");
        phone.Execute("type NameEntry " + domain);
        return phone.Execute("tap Ok");
    }

    public string LogIn(Phone phone, string password = "jetty-pass-1")
    {
        AddDomain(phone, Domain);
        phone.Execute("type UsernameEntry jane");
        phone.Execute("type PasswordEntry " + password);
        return phone.Execute("tap Continue");
    }

    // Taps the n-th visible image with a tap gesture (the host taps by name or text; these images have neither).
    public static string TapImage(Phone phone, int number)
    {
        // The number counts from 1, over visible images that have a gesture, in tree order.
        // ElementAt throws if there are fewer.
        var image = Walk(phone.CurrentPage).OfType<Image>().Where(i => i.GestureRecognizers.Count > 0).ElementAt(number - 1);
        // The tap is queued on the main thread, and the following "show" returns the screen.
        MainThread.BeginInvokeOnMainThread(() => ((TapGestureRecognizer)image.GestureRecognizers[0]).SendTapped(image));
        return phone.Execute("show");
    }

    /// <summary>
    /// A hidden element and everything under it are left out. A ListView adds only its realized
    /// cells.
    /// </summary>
    private static IEnumerable<object> Walk(object element) => element is VisualElement { IsVisible: false } ? [] : new[] { element }.Concat(element switch
    {
        ListView list => list.RealizedCells.SelectMany(Walk),
        IVisualTreeElement tree => tree.GetVisualChildren().SelectMany(Walk),
        _ => [],
    });
}
