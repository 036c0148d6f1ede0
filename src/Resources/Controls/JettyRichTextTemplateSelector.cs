/*
 * A button that lets the user pick a template from a popup and reports the outcome to subscribers.
 * On click it registers this instance on the app messenger for one
 * ItemSelectedNotification<TemplateModel>, raises OnStartTemplateSelection, and then pushes
 * MauiTemplateSelectPopup with the parent id, filter and title from its bindable properties. When
 * the notification arrives, it unregisters, stores the pick in LastSelectedTemplate and raises
 * OnTemplateSelected with a success or cancel result. Registration comes before the push so the
 * handler is in place before the popup can reply.
 */
namespace Jetty_Mobile.Resources.Controls;

using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Models.Templates;
using Helpers.Events;
using Helpers.AppMessaging;
using Helpers.AppMessaging.Messages.Common;
using Mopups.Services;
using Resources.Localization;
using Helpers.Settings;
using Views.Templates;
using Microsoft.Maui.Controls.Compatibility;

public class JettyRichTextTemplateSelector : Button
{
    protected IAppMessenger _messenger => App.Messenger;
    public TemplateModel LastSelectedTemplate { get; set; }

    public int TemplateParentId
    {
        get => (int)GetValue(TemplateParentIdProperty);
        set => SetValue(TemplateParentIdProperty, value);
    }
    public string TemplateFilter
    {
        get => (string)GetValue(TemplateFilterProperty);
        set => SetValue(TemplateFilterProperty, value);
    }
    public string TemplateTitle
    {
        get => (string)GetValue(TemplateTitleProperty);
        set => SetValue(TemplateTitleProperty, value);
    }

    public static readonly BindableProperty TemplateParentIdProperty = BindableProperty.Create("TemplateParentId", typeof(int), typeof(JettyRichTextTemplateSelector), 0);
    public static readonly BindableProperty TemplateFilterProperty = BindableProperty.Create("TemplateFilter", typeof(string), typeof(JettyRichTextTemplateSelector), "");
    public static readonly BindableProperty TemplateTitleProperty = BindableProperty.Create("TemplateTitle", typeof(string), typeof(JettyRichTextTemplateSelector), "");

    public event EventHandler OnStartTemplateSelection;
    public event EventHandler<JettyEventArgs> OnTemplateSelected;

    public JettyRichTextTemplateSelector()
    {
        Text = AppStrings.Title_SelectTemplate;
        HorizontalOptions = LayoutOptions.Center;
        Clicked += OnThisClicked;

        // Visibility comes from AppSettings when the control is built, and nothing in this class
        // updates it afterwards.
        IsVisible = AppSettings.AreTemplatesAvailable;
    }

    ~JettyRichTextTemplateSelector()
    {
        Clicked -= OnThisClicked;
    }

    private void RaiseStartTemplateSelection()
    {
        OnStartTemplateSelection?.Invoke(this, EventArgs.Empty);
    }

    private void RaiseTemplateSelected(JettyEventArgs results)
    {
        OnTemplateSelected?.Invoke(this, results);
    }

    private async void OnThisClicked(object sender, EventArgs e)
    {
        // Registration happens once per click, and the handler removes itself on the first
        // notification, so each popup session gets exactly one reply.
        _messenger.Register<ItemSelectedNotification<TemplateModel>>(this, OnTemplateSelectedNotification);
        
        RaiseStartTemplateSelection();

        await MopupService.Instance.PushAsync(new MauiTemplateSelectPopup(TemplateParentId, TemplateFilter, TemplateTitle));
    }

    private void OnTemplateSelectedNotification(object r, ItemSelectedNotification<TemplateModel> n)
    {
        // Unregistering first means later selection notifications no longer reach this control
        // until it is clicked again.
        _messenger.Unregister<ItemSelectedNotification<TemplateModel>>(this);

        var results = new JettyEventArgs();

        if (n.WasSelected)
        {
            LastSelectedTemplate = n.ItemSelected;
            // The id is read with .Value, so a successful selection expects the template to carry
            // a non-null id.
            results.Id = n.ItemSelected.id.Value;
            results.Message = n.ItemSelected.titleText;
            results.EventResults = JettyEventResults.Successful;
        }
        else
        {
            // On cancel, the earlier pick is cleared, and Id and Message keep their JettyEventArgs
            // defaults.
            LastSelectedTemplate = null;
            results.EventResults = JettyEventResults.Canceled;
        }

        RaiseTemplateSelected(results);
    }

}
