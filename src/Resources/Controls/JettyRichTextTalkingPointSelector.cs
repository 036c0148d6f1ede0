/*
 * A button that opens the talking-point selection popup and reports the user's choice back through
 * events. Each click registers this control with the app messenger for a talking-point selection
 * notification, raises OnStartTalkingPointSelection, then pushes a popup built with the current
 * filter. The first notification that arrives unregisters the control, records the choice in
 * LastSelectedTalkingPoint and raises OnTalkingPointSelected. Registration must happen before the
 * popup is pushed so that the popup's notification has a recipient.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Events;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Views.TalkingPoints;
using Mopups.Interfaces;
using Mopups.Services;

namespace Jetty_Mobile.Resources.Controls
{
    /// <summary>
    /// A basic control that displays a button linked to the loading of the formal "Talking Point"
    /// selection dialog
    /// </summary>
    public class JettyRichTextTalkingPointSelector : Button
    {
        /// <summary>
        /// Read on each click and handed to the popup's constructor, so a change made between
        /// clicks applies to the next popup.
        /// </summary>
        public static readonly BindableProperty TalkingPointFilterProperty =
            BindableProperty.Create("TalkingPointFilter", typeof(string), typeof(JettyRichTextTalkingPointSelector), "", BindingMode.TwoWay);


        public static readonly BindableProperty TalkingPointTitleProperty =
            BindableProperty.Create("TalkingPointTitle", typeof(string), typeof(JettyRichTextTalkingPointSelector), "", BindingMode.TwoWay);

        // ****************************  -= EVENTS =- ******************
        public event EventHandler? OnStartTalkingPointSelection;
        /// <summary>
        /// Raised once per handled notification, with EventResults set to Successful or Canceled.
        /// </summary>
        public event EventHandler<JettyEventArgs>? OnTalkingPointSelected;


        // *****************************  -= MEMBERS =- ****************
        protected IAppMessenger _messenger => App.Messenger;

        /// <summary>
        /// Holds the item from the most recent notification, or null after a cancel.
        /// </summary>
        public TalkingPointModel? LastSelectedTalkingPoint { get; set; }

        // ****************************  -= PROPERTIES =- **************
        public string TalkingPointFilter
        {
            get { return (string)GetValue(TalkingPointFilterProperty); }
            set { SetValue(TalkingPointFilterProperty, value); }
        }

        public string TalkingPointTitle
        {
            get { return (string)GetValue(TalkingPointTitleProperty); }
            set { SetValue(TalkingPointTitleProperty, value); }
        }

        // ***************************  -= CONSTRUCTOR(s) =- ***************
        public JettyRichTextTalkingPointSelector()
        {
            Text = AppStrings.Title_SelectTalkingPoint;
            HorizontalOptions = LayoutOptions.Center;
            Clicked += OnThisClicked;
            // Read once at construction, so a later change to the setting does not show or hide an
            // existing button.
            IsVisible = AppSettings.AreTalkingPointsAvailable;
        }

        ~JettyRichTextTalkingPointSelector()
        {
            Clicked -= OnThisClicked;
        }

        // *****************************  EVENT  RAISERS =- ************
        private void RaiseStartTalkingPointSelection()
        {
            OnStartTalkingPointSelection?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseTalkingPointSelected(JettyEventArgs results)
        {
            OnTalkingPointSelected?.Invoke(this, results);
        }

        // ********************************  Private Methods ************
        private async void OnThisClicked(object? sender, EventArgs e)
        {
            // Setup our event handler for any category selected by the user
            _messenger.Register<ItemSelectedNotification<TalkingPointModel>>(this,
                                            new MessageHandler<object, ItemSelectedNotification<TalkingPointModel>>(OnTalkingPointSelectedNotification));

            // flag any subscribing classes that we have begun the process
            RaiseStartTalkingPointSelection();

            // Display the dialog in async mode
            await MopupService.Instance.PushAsync(new MauiTalkingPointPopup(TalkingPointFilter), true);
        }

        private void OnTalkingPointSelectedNotification(object r, ItemSelectedNotification<TalkingPointModel> n)
        {
            // Unregistering first means only one notification is handled per click, and it lets
            // the next click register again; the messenger does not accept a second registration
            // of the same recipient for the same message type.
            _messenger.Unregister<ItemSelectedNotification<TalkingPointModel>>(this);

            JettyEventArgs results = new JettyEventArgs();
            // if this is a success event
            // setup to return the selected contact back to the calling page.
            if (n.WasSelected)
            {
                LastSelectedTalkingPoint = n.ItemSelected;
                // The item's id is cast to int here, and its title text becomes the message that
                // subscribers receive.
                results.Id = (int)n.ItemSelected.id;
                results.Message = n.ItemSelected.titleText;
                results.EventResults = JettyEventResults.Successful;
            }
            else
            {
                LastSelectedTalkingPoint = null;
                // On cancel, Id and Message are left unset, so subscribers should check
                // EventResults before reading them.
                results.EventResults = JettyEventResults.Canceled;
            }

            // flag any subscribing classes that we have completed the process
            RaiseTalkingPointSelected(results);
        }
    }
}
