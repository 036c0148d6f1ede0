// Stand-in for the Telerik UI for .NET MAUI builder extensions (UseTelerikControls, Compatibility UseTelerik): nothing to register here.
using Microsoft.Maui.Hosting;

namespace Telerik.Maui.Controls
{
    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseTelerikControls(this MauiAppBuilder builder) => builder;
    }
}

namespace Telerik.Maui.Controls.Compatibility
{
    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseTelerik(this MauiAppBuilder builder) => builder;
    }
}

namespace Telerik.Maui.Controls.Compatibility.ListView
{
    // The app imports this namespace but uses nothing from it.
    internal static class ListViewMarker { }
}
