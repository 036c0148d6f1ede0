// Stand-in for Mopups.Hosting.AppHostBuilderExtensions.ConfigureMopups: nothing to register here.
using Microsoft.Maui.Hosting;

namespace Mopups.Hosting;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;

    /// <summary>
    /// backPressHandler is ignored.
    /// </summary>
    public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder, Action backPressHandler) => builder;
}
