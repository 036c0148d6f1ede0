// Stand-in for the CommunityToolkit.Maui builder extensions (UseMauiCommunityToolkit, ...Core, ...Markup): nothing to register here.
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public class Options { }

    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder, Action<Options> options = null)
        {
            options?.Invoke(new Options());
            return builder;
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public class Options { }

    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkitCore(this MauiAppBuilder builder, Action<Options> options = null)
        {
            options?.Invoke(new Options());
            return builder;
        }
    }
}

namespace CommunityToolkit.Maui.Markup
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkitMarkup(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    // The app imports this namespace (Toast, Snackbar) but uses nothing from it.
    internal static class AlertsMarker { }
}
