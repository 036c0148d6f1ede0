using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Pages;
using Autofac;

namespace Jetty_Mobile.Views
{
    /// <summary>
    /// The parent code-behind class for application NavigationPage derivatives.
    /// </summary>
    public class JettyNavigationPage : NavigationPage
    {
        /// <summary>
        /// Messenger for application-wide message passing.
        /// </summary>
        protected IAppMessenger _messenger => App.Messenger;
        /// <summary>
        /// Returns the currently active theme (light/dark) requested by the platform.
        /// </summary>
        protected AppTheme _currentTheme => Microsoft.Maui.Controls.Application.Current.RequestedTheme;

        /// <summary>
        /// Constructor.
        /// </summary>
        public JettyNavigationPage(Page page) : base(page)
        {
            // Make this navpage background transparent
            BackgroundColor = Colors.Transparent;

            // Set the bar's background color
            BarBackgroundColor = AppColors.NavBarBackground;

            // Set the bar's text color
            BarTextColor = AppColors.NavBarText;

            // Set the icon image to the "Hamburger" menu icon
            IconImageSource = AppImages.AppHamburger;
        }
    }
}
