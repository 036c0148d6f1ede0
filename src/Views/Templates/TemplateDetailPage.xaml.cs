/*
 * Template editing page built on a generic rich-text page base. The constructor builds the view
 * model from an optional template, binds it, turns off template injection and wires up the Quill
 * editor. Save uses save-and-close for new or unsaved items and an in-place save otherwise.
 * Choosing a parent registers a messenger handler before pushing a popup; the handler unregisters
 * itself and then applies the selection.
 */
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.ViewModels.Templates;
using static Jetty_Mobile.Helpers.ErrorLog.ErrLog;

namespace Jetty_Mobile.Views.Templates;

public partial class TemplateDetailPage : JettyRichTextPage<TemplateModel, TemplateDetailPageViewModel>
{
    public override void UpdateRichTextContent(string title, string content)
    {
        // need to update the title for the template
				if (string.IsNullOrEmpty(TemplateTitleEditor.Text))
				{
						TemplateTitleEditor.Text = title;
				}
				base.UpdateRichTextContent(title, content);
    }

    public TemplateDetailPage(TemplateModel? template = null)
				: base()
		{
        InitializeComponent();
        _viewModel = new(template);
        BindingContext = _viewModel;
        CanInjectTemplates = false; // Don't allow templates in template editor
        WireupEditor(QuillEditor);
    }

    protected override async void OnSaveClicked(object? sender, EventArgs args)
    {
        try
        {
            await ShowPleaseWait("TemplateDetailPage OnSaveClicked");
            // An id of 0 counts as unsaved even when IsNew is false.
            if (_viewModel.IsNew || _viewModel.EditItem.id == 0)
            {
                SaveAndClose();
            }
            else
            {
                SaveData();
            }
        }
        catch (Exception ex)
        {
            Log(ex);
        }
    }

    protected async void OnParentTapped(Object? sender, EventArgs args)
    {
        // Registering before the push means the popup's notification has a receiver waiting.
        _messenger.Register<ItemSelectedNotification<TemplateParentModel>>(this, OnParentSelectedNotification);
        await Mopups.Services.MopupService.Instance.PushAsync(new MauiTemplateParentPopup(), true);
    }
    private void OnParentSelectedNotification(object r, ItemSelectedNotification<TemplateParentModel> n)
    {
        // Unregistering first limits the subscription to one notification, so the next tap can
        // register again.
        _messenger.Unregister<ItemSelectedNotification<TemplateParentModel>>(this);
        // A cancelled popup still unregisters but leaves the parent unchanged.
        if (n.WasSelected)
        {
            _viewModel.SetSelectedParent(n.ItemSelected);
            UpdateToolbar();
        }
    }
}
