// Stand-in for Microsoft.Maui.ApplicationModel.Browser (.NET MAUI Essentials): records the opened addresses, opens nothing.
using Microsoft.Maui.Devices;

namespace Microsoft.Maui.ApplicationModel;

public enum BrowserLaunchMode { SystemPreferred, External }

public class BrowserLaunchOptions
{
    public BrowserLaunchMode LaunchMode { get; set; } = BrowserLaunchMode.SystemPreferred;
}

public interface IBrowser
{
    Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options);
}

public static class Browser
{
    public static IBrowser Default { get; } = new BrowserImplementation();

    // stand-in: what was opened, oldest first
    public static List<Uri> Opened { get; } = new();

    public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred) => Default.OpenAsync(uri, launchMode);

    private sealed class BrowserImplementation : IBrowser
    {
        /// <summary>
        /// Opens nothing: the address is only recorded and true returned, whereas MAUI launches a
        /// browser.
        /// </summary>
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            ArgumentNullException.ThrowIfNull(uri);
            lock (Opened)
                Opened.Add(uri);
            DeviceRecorder.Record($"Browser.Open {uri}");
            return Task.FromResult(true);
        }
    }
}

public static class BrowserExtensions
{
    public static Task<bool> OpenAsync(this IBrowser browser, Uri uri) => browser.OpenAsync(uri, new BrowserLaunchOptions());
    public static Task<bool> OpenAsync(this IBrowser browser, string uri) => browser.OpenAsync(new Uri(uri), new BrowserLaunchOptions());

    public static Task<bool> OpenAsync(this IBrowser browser, Uri uri, BrowserLaunchMode launchMode)
        => browser.OpenAsync(uri, new BrowserLaunchOptions { LaunchMode = launchMode });

    public static Task<bool> OpenAsync(this IBrowser browser, string uri, BrowserLaunchMode launchMode)
        => browser.OpenAsync(new Uri(uri), launchMode);
}
