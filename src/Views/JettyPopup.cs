using System.ComponentModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using Jetty_Mobile.Helpers.AppMessaging;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Pages;
using Autofac;

namespace Jetty_Mobile.Views
{
    /// <summary>
    /// The parent code-behind class for application CommunityToolKit.Popup derivatives.
    /// </summary>
    /// <remarks>
    /// CommunityToolKit style popups must be closed when the child page disappears, therefore in a shared 
    /// view framework, such as this one for views, we can't use CommunityToolKit popups for actions that 
    /// require the popup to remain open when another view is navigated to, especially if we want the popup 
    /// to remain open when the old page disappears. 
    /// This is why all "standard" dialogs and popups in this app are Mopups popups.
    /// </remarks>
    public class JettyPopup : CommunityToolkit.Maui.Views.Popup, INotifyPropertyChanged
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
        public JettyPopup()
        {
            // Handle show/hide events
            this.Opened += (object s, PopupOpenedEventArgs e) => { OnPopupOpened(); };
            // The event args are dropped, so overrides of OnPopupClosed cannot see the closing
            // result. These handlers are never detached, but they reference only this popup, so
            // they go away with it.
            this.Closed += (object s, PopupClosedEventArgs e) => { OnPopupClosed(); };
        }

        /// <summary>
        /// Called when the popup page is opened.
        /// </summary>
        protected virtual void OnPopupOpened()
        {
        }

        /// <summary>
        /// Called when the popup page is closed.
        /// </summary>
        protected virtual void OnPopupClosed()
        {
        }

        /// <summary>
        /// Method used to update a field's value.
        /// </summary>
        /// <typeparam name="T">Data Type</typeparam>
        /// <param name="backingField">Backing field</param>
        /// <param name="value">New value</param>
        /// <param name="propertyName">Property Name</param>
        protected void SetValue<T>(ref T backingField, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // There is no equality check: every call assigns and raises a change notification,
            // even when the value is unchanged.
            backingField = value;
            // The field is assigned before notifying so that handlers read the new value. When
            // called from a property setter, propertyName defaults to that property's name.
            OnPropertyChanged(propertyName);
        }
    }
}
