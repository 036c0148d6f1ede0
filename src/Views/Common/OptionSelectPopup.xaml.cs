/*
 * Builds a popup menu with one centred, 250-wide button per option model, optionally headed by a
 * title and subtitle. Each button click sends a PopupOptionSelectedNotification carrying that
 * option through App.Messenger and then closes the popup. Whenever the page disappears, a
 * notification carrying PopupOption.None is also sent.
 */
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Models.Common;
using Microsoft.Maui.Controls;
using System.Collections.Generic;

namespace Jetty_Mobile.Views.Common;

/// <summary>
/// Popup window contains of buttons with their own button-clicked-events
/// </summary>
public partial class OptionSelectPopup : JettyPopupPage
{
    PopupOptionSelectedNotification _notification = new PopupOptionSelectedNotification(PopupOption.None);

    public OptionSelectPopup(string title, List<PopupOptionButtonModel> options)
    {
        CloseWhenBackgroundIsClicked = true;

        InitializeComponent();

        // A null or empty title removes the title label from OptionMenu rather than leaving it
        // blank; this constructor never shows a subtitle, so that label is removed too.
        if (string.IsNullOrEmpty(title))
            OptionMenu.Children.Remove(PopupTitle);
        else
            PopupTitle.Text = title;
        OptionMenu.Children.Remove(PopupSubTitle);

        // Add buttons
        AddOptionButtons(options);
    }

    public OptionSelectPopup(string title, string subtitle, List<PopupOptionButtonModel> options)
    {
        CloseWhenBackgroundIsClicked = true;

        InitializeComponent();

        // This constructor sets the title even when it is empty, and makes the subtitle label
        // visible.
        PopupTitle.Text = title;
        PopupSubTitle.IsVisible = true;
        PopupSubTitle.Text = subtitle;

        // Add buttons
        AddOptionButtons(options);
    }

    /// <summary>
    /// Sending None here gives listeners a result even when the popup goes away without a button
    /// click.
    /// </summary>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        // Return none as a Selected Option
        App.Messenger.Send(new PopupOptionSelectedNotification(PopupOption.None), this);
    }

    private void AddOptionButtons(List<PopupOptionButtonModel> options)
    {
        // Buttons are appended after the heading labels in list order, so an empty list leaves
        // only the headings.
        foreach (PopupOptionButtonModel option in options)
        {           
            var optionButton = new Button()
            {
                WidthRequest = 250,
                Text = option.Caption,
                HorizontalOptions = LayoutOptions.Center
            };

            // Colours and the icon are applied only when set, so null values keep the Button
            // defaults.
            if (option.BackgroundColor != null)
                optionButton.BackgroundColor = option.BackgroundColor;
            if (option.TextColor != null)
                optionButton.TextColor = option.TextColor;
            if (option.BorderColor != null)
                optionButton.BorderColor = option.BorderColor;            
            if (option.Icon != null)
                optionButton.ImageSource = option.Icon;

            // The foreach variable is fresh on each iteration, so each handler sends its own
            // option, e.g. the second button sends options[1].Option.
            optionButton.Clicked += (s, e) =>
            {
                // Send Messaging for Selected Option
                App.Messenger.Send(new PopupOptionSelectedNotification(option.Option), this);                
                CloseMe();
            };
            OptionMenu.Children.Add(optionButton);
        }
    }
}
