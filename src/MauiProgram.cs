/*
 * Builds the MAUI app at startup. The static constructor sets runtime switches for hybrid web
 * views and for JavaScript errors. CreateMauiApp then registers the app, the toolkit, Telerik,
 * Mopups, fonts, a transient editor service and a custom cell handler. Any exception during this
 * setup is logged through ErrLog and not rethrown, so Build still runs on whatever was configured
 * before the failure.
 */
using CommunityToolkit.Maui;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.Compatibility;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Controls.Compatibility.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Hosting;
using Jetty_Mobile.Resources.Controls;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Markup;
using Jetty_Mobile.Helpers.Views;
using Jetty_Mobile.Platforms.Android;
using System.Diagnostics;
using Jetty_Mobile.Helpers.ErrorLog;

namespace Jetty_Mobile
{
    public static class MauiProgram
    {
        /// <summary>
        /// A static constructor runs before the first access to CreateMauiApp, so these switches
        /// are already set when the builder and its web view features are created.
        /// </summary>
        static MauiProgram()
        {
            AppContext.SetSwitch("Microsoft.Maui.RuntimeFeature.IsHybridWebViewSupported", true);

            // Make thrown JS exceptions caught and rethrown in .NET so that they are handled by DOTNET_UnhandledExceptionMode.
            AppContext.SetSwitch("HybridWebView.InvokeJavaScriptThrowsExceptions", true);
        }

        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            try
            {
                builder
                    .UseMauiApp<App>()
                    .UseMauiCompatibility()
                    .UseMauiCommunityToolkit()
                    .UseMauiCommunityToolkitCore()
                    .UseMauiCommunityToolkitMarkup();

                // Transient registration gives each resolution a new JettyQuillEditor instance.
                builder.Services.AddTransient<JettyQuillEditor>();

                builder.UseTelerikControls();
                builder.UseTelerik();
                builder.ConfigureMopups();

                // The second argument of each AddFont is the alias that markup uses as FontFamily,
                // and the first must name a bundled font file.
                builder.ConfigureFonts(fonts =>
                {
                    fonts.AddFont("OpenSans_Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans_Semibold.ttf", "OpenSansSemibold");
                    fonts.AddFont("Anton_Regular.ttf", "AntonRegular");
                    fonts.AddFont("Roboto_Black.ttf", "RobotoBlack");
                    fonts.AddFont("Roboto_BlackItalic.ttf", "RobotoBlackItalic");
                    fonts.AddFont("Roboto_Bold.ttf", "RobotoBold");
                    fonts.AddFont("Roboto_BoldItalic.ttf", "RobotoBoldItalic");
                    fonts.AddFont("Roboto_Italic.ttf", "RobotoItalic");
                    fonts.AddFont("Roboto_Light.ttf", "RobotoLight");
                    fonts.AddFont("Roboto_LightItalic.ttf", "RobotoLightItalic");
                    fonts.AddFont("Roboto_Medium.ttf", "RobotoMedium");
                    fonts.AddFont("Roboto_MediumItalic.ttf", "RobotoMediumItalic");
                    fonts.AddFont("Roboto_Regular.ttf", "RobotoRegular");
                    fonts.AddFont("Roboto_Thin.ttf", "RobotoThin");
                    fonts.AddFont("Roboto_ThinItalic.ttf", "RobotoThinItalic");
                });

                builder.ConfigureMauiHandlers(handlers =>
                {
                    // Maps JettyViewCell to JettyViewCellHandler, so MAUI renders that cell type
                    // through this handler.
                    handlers.AddHandler<JettyViewCell, JettyViewCellHandler>();
                });
            }
            catch (Exception ex)
            {
                // Frame 0 of a new StackTrace is the current method, so the log records
                // CreateMauiApp's file and name.
                string filename = new StackTrace(true).GetFrame(0).GetFileName();
                string method = new StackTrace(true).GetFrame(0).GetMethod().Name;
                ErrLog.Log(filename, method, ex);
            }
            // Build sits outside the try block, so exceptions it throws reach the caller.
            return builder.Build();
        }
    }
}
