/*
 * Holds the app-wide objects and the start-up flow. The static constructor builds the Autofac
 * service container and then the local database, so both exist before any page, service or table
 * needs them. The instance constructor shows a splash page. OnStart then replaces it with the main
 * menu when the stored login flag is set and the login service accepts the session token, and with
 * the login page otherwise. Static helpers expose device and theme checks, swap the window's page,
 * and show alerts on the main thread.
 */
using Autofac;
using Jetty_Mobile.DeviceDB.DBServices;
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Services.Checklists;
using Jetty_Mobile.Services.Contacts;
using Jetty_Mobile.Services.HttpRequestor;
using Jetty_Mobile.Services.Inquiry;
using Jetty_Mobile.Services.Login;
using Jetty_Mobile.Services.MyAccount;
using Jetty_Mobile.Services.NewsFeed;
using Jetty_Mobile.Services.Notes;
using Jetty_Mobile.Services.PlansAndGuides;
using Jetty_Mobile.Services.Posts;
using Jetty_Mobile.Services.Tags;
using Jetty_Mobile.Services.TalkingPoints;
using Jetty_Mobile.Services.Templates;
using Jetty_Mobile.Services.Users;
using Jetty_Mobile.Views.Login;
using Jetty_Mobile.Views.Menus;
using Jetty_Mobile.Views.Splash;

namespace Jetty_Mobile
{
    public partial class App : Application
    {
        // ==== Services, local database and messaging ====

        /// <summary>
        /// The services (resolved with App.Container.Resolve&lt;IXxxService&gt;()).
        /// </summary>
        public static Autofac.IContainer Container { get; }

        /// <summary>
        /// The local SQLite database (read by the DeviceDB tables).
        /// </summary>
        public static LocalDB DB { get; }

        /// <summary>
        /// Messenger for application-wide message passing.
        /// </summary>
        public static IAppMessenger Messenger { get; } = new AppMessenger();

        // ==== Device and theme ====

        public static bool IsDarkTheme => Current?.RequestedTheme == AppTheme.Dark;
        public static bool IsTabletDevice => DeviceInfo.Idiom == DeviceIdiom.Tablet;
        public static bool IsiOSDevice => DeviceInfo.Platform == DevicePlatform.iOS;
        public static bool IsAndroidDevice => DeviceInfo.Platform == DevicePlatform.Android;
        public static bool IsSoftKeyboardOpen { get; set; }

        // ==== The window's page ====

        public static Page AppMainPage
        {
            // Current is null until the Application instance exists, so the getter yields null in
            // that case.
            get => Current?.MainPage;
            set => Current.MainPage = value;
        }

        // ==== Start ====

        static App()
        {
            // The services and the tables use these from their constructors: create them before anything else.
            Container = BuildContainer();
            DB = new LocalDB();
        }

        public App()
        {
            InitializeComponent();

            // The splash page stays up until OnStart picks the next page, or for good if OnStart
            // fails.
            MainPage = new SplashPage();
        }

        /// <summary>
        /// async void: any exception escaping here could not be awaited by the caller, so the whole
        /// body sits inside the try.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();

            try
            {
                // The && short-circuits, so the token check runs only when the stored login flag
                // is set.
                if (AppSettings.IsLoggedIn && await Container.Resolve<ILoginService>().IsSessionTokenValid())
                {
                    DisplayMainMenu();
                }
                else
                {
                    AppMainPage = new LoginPage();
                }
            }
            catch (Exception ex)
            {
                // A failed start is logged as critical, and the splash page remains the window's
                // page.
                ErrLog.Log(ex, isCriticalError: true);
            }
        }

        /// <summary>
        /// Called once, from the static constructor.
        /// </summary>
        private static Autofac.IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();

            // One HttpRequester is shared by every service that depends on IHttpRequester.
            builder.RegisterType<HttpRequester>().As<IHttpRequester>().SingleInstance();

            // With no lifetime given, Autofac creates a new service instance on every Resolve.
            // AsSelf also allows resolving the concrete type.
            builder.RegisterType<LoginService>().AsSelf().As<ILoginService>();
            builder.RegisterType<UserService>().AsSelf().As<IUserService>();
            builder.RegisterType<InquiryService>().AsSelf().As<IInquiryService>();
            builder.RegisterType<TalkingPointService>().AsSelf().As<ITalkingPointService>();
            builder.RegisterType<TemplateService>().AsSelf().As<ITemplateService>();
            builder.RegisterType<PostService>().AsSelf().As<IPostService>();
            builder.RegisterType<ChecklistService>().AsSelf().As<IChecklistService>();
            builder.RegisterType<ContactService>().AsSelf().As<IContactService>();
            builder.RegisterType<NoteService>().AsSelf().As<INoteService>();
            builder.RegisterType<PlansAndGuidesService>().AsSelf().As<IPlansAndGuidesService>();
            builder.RegisterType<MyAccountService>().AsSelf().As<IMyAccountService>();
            builder.RegisterType<TagService>().AsSelf().As<ITagService>();
            builder.RegisterType<NewsFeedService>().AsSelf().As<INewsFeedService>();

            return builder.Build();
        }

        // ==== Navigation and alerts ====

        public static void DisplayMainMenu()
        {
            // Each call builds a new menu and main page, replacing the whole page tree.
            AppMainPage = new Views.AppMainPage(new MauiMainMenu());
        }

        public static Task DisplayAlert(string title, string message, string cancel)
        {
            // Marshals the alert to the UI thread. The returned task completes when the user
            // dismisses the alert.
            return MainThread.InvokeOnMainThreadAsync(() => AppMainPage.DisplayAlert(title, message, cancel));
        }
    }
}
