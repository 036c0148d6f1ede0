// Stand-in for Microsoft.Maui.Storage.FileSystem (.NET MAUI Essentials): app folders on this machine.
namespace Microsoft.Maui.Storage;

public static class FileSystem
{
    // $JETTY_APP_DATA, else ~/.local/share/JettyMobile; created on first use.
    public static string AppDataDirectory
    {
        get
        {
            var path = Environment.GetEnvironmentVariable("JETTY_APP_DATA");
            if (string.IsNullOrWhiteSpace(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "JettyMobile");
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static string CacheDirectory
    {
        get
        {
            var path = Path.Combine(AppDataDirectory, "cache");
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
