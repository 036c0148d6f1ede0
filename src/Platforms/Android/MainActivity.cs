/*
 * Android launcher activity for the MAUI app, plus its crash reporting. On creation it applies the
 * theme and portrait orientation, paints the status and navigation bars in the splash background
 * color, and subscribes to two messenger commands that recolor those bars later. The keyboard is
 * set to pan the window. The crash handlers wrap the incoming exception and write it to Fatal.log
 * in the documents folder. DisplayCrashReport reads that same file back into a dialog.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Display;
using static Jetty_Mobile.Resource;
using Android.Content;

using Microsoft.Maui.Devices;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Application = Microsoft.Maui.Controls.Application;
using System.Diagnostics;
using Jetty_Mobile.Helpers.ErrorLog;

namespace Jetty_Mobile
{
    [Activity(Theme = "@style/JettyAppTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.UiMode | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : MauiAppCompatActivity
    {
        /// <summary>
        /// Both registrations in OnCreate use this activity as the recipient, so their lifetime is
        /// tied to it.
        /// </summary>
        private IAppMessenger _messenger = new AppMessenger();
        /// <summary>
        /// Every constructor call overwrites this, so it points at the most recently constructed
        /// activity.
        /// </summary>
        public static MainActivity instance;
        public MainActivity()
        {
            instance = this;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Called before base.OnCreate so the theme is already in effect when the base class
            // builds the content.
            SetTheme(Resource.Style.JettyAppTheme);

            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                this.RequestedOrientation = ScreenOrientation.Portrait;
            }
            else
            {
                // Lock phones to portrait orientation
                this.RequestedOrientation = ScreenOrientation.Portrait;
            }

            base.OnCreate(savedInstanceState);
            // Both bars start in the splash color until one of the commands below supplies a new
            // one.
            this.Window.SetStatusBarColor(Helpers.Constants.AppColors.SplashBackground.ToAndroid());
            this.Window.SetNavigationBarColor(Helpers.Constants.AppColors.SplashBackground.ToAndroid());
            // The handler gets the recipient and the command, and only the command's NewColor is
            // used.
            _messenger.Register<SetAndroidNavigationBackgroundCommand>(this, (r, c) =>
            {
                this.Window.SetNavigationBarColor(c.NewColor.ToAndroid());
            });
            _messenger.Register<SetAndroidStatusBarColorCommand>(this, (r, c) =>
            {
                this.Window.SetStatusBarColor(c.NewColor.ToAndroid());
            });
            var platformConfig = Application.Current.On<Microsoft.Maui.Controls.PlatformConfiguration.Android>();
            // Pan shifts the window so the focused field stays visible above the keyboard, instead
            // of resizing the layout.
            platformConfig.UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);

        }
        /// <summary>
        /// Each call adds another subscription, so calling it twice would log each exception twice.
        /// </summary>
        private void RegisterErrorHandlers()
        {
            // Catch any synchronous exceptions
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
            // Catch any asynchronous exceptions
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
        }

        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The `as` cast gives a null inner exception when ExceptionObject is not an Exception,
            // and the message string names the source event.
            Exception fatal =
                new Exception(
                    "CurrentDomainOnUnhandledException",
                    e.ExceptionObject as Exception);
            LogUnhandledException(fatal);
        }
        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Exception fatal =
                new Exception(
                    "TaskSchedulerOnUnobservedTaskException",
                    e.Exception);
            LogUnhandledException(fatal);
        }
        /// <summary>
        /// Shows the contents of Fatal.log only if the file exists. Clear deletes the file, while
        /// Close leaves it so the report can appear again.
        /// </summary>
        private void DisplayCrashReport()
        {
            try
            {
                string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

                string errorFilePath = System.IO.Path.Combine(documentsPath, "Fatal.log");

                if (System.IO.File.Exists(errorFilePath))
                {
                    string errorText = System.IO.File.ReadAllText(errorFilePath);
                    var deleteDialog = new Android.App.AlertDialog.Builder(this);
                    deleteDialog.SetPositiveButton("Clear", (sender, args) =>
                    {
                        System.IO.File.Delete(errorFilePath);
                    });

                    deleteDialog.SetNegativeButton("Close", (sender, args) =>
                    {
                    });

                    deleteDialog.SetMessage(errorText);
                    deleteDialog.SetTitle("Crash Report");
                    deleteDialog.Show();
                }
            }
            catch (Exception ex)
            {
                // Frame 0 of a fresh StackTrace is this method; the file name can be null when no
                // debug symbols are present.
                string filename = new StackTrace(true).GetFrame(0).GetFileName();
                string method = new StackTrace(true).GetFrame(0).GetMethod().Name;
                ErrLog.Log(filename, method, ex);
            }
        }

        /// <summary>
        /// WriteAllText replaces the file, so Fatal.log holds only the latest crash, for example
        /// "Time: …\r\nError: Unhandled Exception\r\n" followed by the exception text.
        /// </summary>
        internal static void LogUnhandledException(Exception exception)
        {
            try
            {
                string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

                string errorFilePath = System.IO.Path.Combine(documentsPath, "Fatal.log");
                var errorMessage = $"Time: {DateTime.Now}\r\nError: Unhandled Exception\r\n{exception.ToString()}";

                System.IO.File.WriteAllText(errorFilePath, errorMessage);

                // Log to Android Device Logging.
                Android.Util.Log.Error("Crash Report", errorMessage);
            }
            catch
            {
                // just suppress any error logging exceptions
            }
        }
    }
}
