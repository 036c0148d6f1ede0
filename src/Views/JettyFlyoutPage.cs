using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Views
{
    /// <summary>
    ///     The parent code-behind class for application FlyoutPage derivatives. It takes care
    ///     of monitoring the visibility state of the flyout (i.e. sidemenu).
    /// </summary>
    public class JettyFlyoutPage : FlyoutPage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public JettyFlyoutPage()
        {
            // Hook up to the visibility state changed event
            IsPresentedChanged += OnIsPresentedChanged;

            // Set the icon image to the "Hamburger" menu icon
            IconImageSource = AppImages.AppHamburger;
        }

        /// <summary>
        /// Called when the visibility state of the flyout changes.
        /// </summary>
        protected virtual void OnIsPresentedChanged(object sender, EventArgs e)
        {
        }
    }
}
