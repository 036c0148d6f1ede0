using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Views.Menus;

namespace Jetty_Mobile.Views
{
    /// <summary>
    ///     The application's shell: the side menu as the flyout, and the page being shown
    ///     inside a navigation page as the detail.
    /// </summary>
    public class AppMainPage : JettyFlyoutPage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AppMainPage(Page detail)
        {
            Title = AppStrings.AppName;

            // The side menu is the flyout. The shown page becomes the detail, wrapped in a
            // JettyNavigationPage so it has a navigation stack.
            Flyout = new MauiSideMenu();
            Detail = new JettyNavigationPage(detail);
        }
    }
}
