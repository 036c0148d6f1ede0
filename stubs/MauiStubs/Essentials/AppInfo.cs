// Stand-in for Microsoft.Maui.ApplicationModel.AppInfo / IAppInfo / AppTheme (.NET MAUI Essentials): fixed app facts.
namespace Microsoft.Maui.ApplicationModel;

public enum AppTheme { Unspecified, Light, Dark }

public interface IAppInfo
{
    string PackageName { get; }
    string Name { get; }
    string VersionString { get; }
    Version Version { get; }
    string BuildString { get; }
    AppTheme RequestedTheme { get; }
}

public static class AppInfo
{
    public static IAppInfo Current { get; } = new AppInfoImplementation();
    public static string VersionString => Current.VersionString;
    public static string Name => Current.Name;

    /// <summary>
    /// Every value is fixed here, the theme included (always Light), while MAUI reads them from the
    /// installed package and the system.
    /// </summary>
    private sealed class AppInfoImplementation : IAppInfo
    {
        public string PackageName => "com.jetty.mobile";
        public string Name => "Jetty Mobile";
        public string VersionString => "1.0.0";
        public Version Version => new(1, 0, 0);
        public string BuildString => "1";
        public AppTheme RequestedTheme => AppTheme.Light;
    }
}
