// Stand-in for Microsoft.Maui.Controls.Hosting.AppHostBuilderExtensions.UseMauiApp and Microsoft.Maui.Controls.Compatibility.Hosting.UseMauiCompatibility (.NET MAUI): registers the app type with the real ServiceCollection.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// Registers only the app type here, whereas MAUI's UseMauiApp also registers the default
        /// handlers and services.
        /// </summary>
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : class, IApplication
        {
            builder.Services.TryAddSingleton<TApp>();
            builder.Services.TryAddSingleton<IApplication>(sp => sp.GetRequiredService<TApp>());
            if (typeof(Application).IsAssignableFrom(typeof(TApp)))
                builder.Services.TryAddSingleton<Application>(sp => (Application)(object)sp.GetRequiredService<TApp>());
            return builder;
        }

        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder, Func<IServiceProvider, TApp> implementationFactory) where TApp : class, IApplication
        {
            builder.Services.TryAddSingleton(implementationFactory);
            builder.Services.TryAddSingleton<IApplication>(sp => sp.GetRequiredService<TApp>());
            if (typeof(Application).IsAssignableFrom(typeof(TApp)))
                builder.Services.TryAddSingleton<Application>(sp => (Application)(object)sp.GetRequiredService<TApp>());
            return builder;
        }
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// Returns the builder unchanged, whereas MAUI registers compatibility services here.
        /// </summary>
        public static MauiAppBuilder UseMauiCompatibility(this MauiAppBuilder builder) => builder;
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
    internal static class CompatibilityAndroidMarker { }
}
