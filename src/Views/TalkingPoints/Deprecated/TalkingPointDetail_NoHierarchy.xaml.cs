/*
 * Lets the user edit a talking point, with its title and rich-text content bound to a view model
 * created from the item passed in. The editor's HTML is copied into the view model's edit item
 * when the user saves, or goes back after edits. Categories are picked in a popup that replies
 * through a messenger notification. The page registers for that notification just before showing
 * the popup and unregisters on the first reply. A chosen category gets a row with a delete button
 * and a label. Picking a template fills both editors, and the toolbar is refreshed after each
 * change.
 */
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Events;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.TalkingPoints;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Storage;
using Mopups.Services;
using Telerik.Maui.Controls.RichTextEditor;

namespace Jetty_Mobile.Views.TalkingPoints;


public partial class TalkingPointDetailPage_NoHierarchy : BaseDetailPage<TalkingPointModel, TalkingPointDetailPageViewModel>
{
    public TalkingPointDetailPage_NoHierarchy(TalkingPointModel? talkingPoint = null)
    {
        InitializeComponent();
        // The talking point may be null. Every handler below works through this view model.
        _viewModel = new TalkingPointDetailPageViewModel(talkingPoint);
        BindingContext = _viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    public override async void HandleBackButtonPress()
    {
        // The HTML is fetched only when the page is marked dirty, so the base back handling sees
        // the editor's current text.
        if (_viewModel.IsDirty)
        {
            string updatedHTML = await TalkingPointContentEditor.GetHtmlAsync();
            // Content can be missing, so an empty ItemContent is created before raw is assigned.
            if (_viewModel.EditItem.content == null)
            {
                _viewModel.EditItem.content = new ItemContent();
            }

            _viewModel.EditItem.content.raw = updatedHTML;
        }

        base.HandleBackButtonPress();
    }

    protected override async void OnSaveClicked(Object sender, EventArgs args)
    {
        try
        {
            // The HTML is copied before HasDataChanged runs, so that comparison includes the
            // editor's text whether or not IsDirty was set.
            string updatedHTML = await TalkingPointContentEditor.GetHtmlAsync();
            if (_viewModel.EditItem.content == null)
            {
                _viewModel.EditItem.content = new ItemContent();
            }

            _viewModel.EditItem.content.raw = updatedHTML;

            if (_viewModel.HasDataChanged())
            {
                ShowPleaseWait("", null);

                // A SavedItem id of 0 goes to SaveAndClose, and any other id goes to SaveData.
                if (_viewModel.SavedItem.id == 0)
                {
                    SaveAndClose();
                }
                else
                {
                    SaveData();
                }

                HidePleaseWait("");
            }
        }
        catch (Exception ex)
        {
            // The wait indicator is hidden here too, so a failed save doesn't leave it on screen
            // before the alert shows the exception message.
            string error = ex.Message;
            HidePleaseWait("");
            await App.DisplayAlert("Save Error", error, "OK");
        }
    }

    protected async void OnCategoryTapped(object? sender, EventArgs args)
    {
        // The page registers before the popup is pushed so it can receive the popup's reply. The
        // current category is passed to the popup.
        _messenger.Register<ItemSelectedNotification<CategoryModel>>(this, OnCategorySelectedNotification);
        TalkingPointCategorySelectionPopup_NoHierarchy selector = new(_viewModel.EditItem.talking_points_category);
        await MopupService.Instance.PushAsync(selector);
        return;
    }

    protected async void OnParentTapped(object? sender, EventArgs args)
    {
        TalkingPointCategorySelectionPopup_NoHierarchy selector = new();
        await MopupService.Instance.PushAsync(selector);
        return;
    }

    private async void OnCategorySelectedNotification(object r, ItemSelectedNotification<CategoryModel> n)
    {
        // The page unregisters before checking WasSelected, so a cancelled popup also ends the
        // subscription.
        _messenger.Unregister<ItemSelectedNotification<CategoryModel>>(this);
        if (n.WasSelected)
        {
            // The view model adds the category by id and returns the model used for the new row's
            // button and label.
            CategoryModel newCategory = await _viewModel.AddCategory(n.ItemSelected.id);
            HorizontalStackLayout newStack = new()
            {
            };

            ImageButton newDelButton = new()
            {
                Source = "light_delete_medium.png",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                MaximumHeightRequest = 32,
                MaximumWidthRequest = 32,
                Aspect = Aspect.Center,
                AutomationId = newCategory.id.ToString(),
                BindingContext = newCategory
            };

            newDelButton.Clicked += OnCategoryDeleteClicked;
            newStack.Add(newDelButton);
            Label newCatLabel = new Label()
            {
                Text = newCategory.name,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                TextColor = AppColors.AppText,
                Margin = new Thickness(3, 0, 5, 0)
            };

            newStack.Add(newCatLabel);
            CatList.Add(newStack);

            UpdateToolbar();
        }
    }

    private async void OnCategoryDeleteClicked(object? sender, EventArgs e)
    {
        if (sender is View view)
        {
            // This reads the CategoryModel attached when the row was built. Any other sender or
            // context does nothing.
            object context = view.BindingContext;
            if (context is CategoryModel category)
            {
                string confirmDelete = string.Format(AppStrings.ConfirmDelete, category.name);
                bool okToDelete = await DisplayMessagePopup(AppStrings.PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);
                if (okToDelete)
                {
                    bool itemRemoved = await _viewModel.DeleteCategory(category.id);
                    // The toolbar is refreshed only when the view model reports that the category
                    // was removed.
                    if (itemRemoved)
                    {
                        UpdateToolbar();
                    }
                }
            }
        }

        return;
    }

    public void OnContentChanged(object sender, EventArgs e)
    {
        // Any editor change marks the page dirty, which makes the back-button path capture the
        // HTML.
        _viewModel.IsDirty = true;
        UpdateToolbar();
    }

    void OnStartTemplateSelection(object? sender, EventArgs e)
    {
        return;
    }

    void OnTemplateSelected(object sender, JettyEventArgs e)
    {
        // The selector's last template is used only when the result is Successful.
        TemplateModel? selectedTemplate = TemplateSelector.LastSelectedTemplate;
        switch (e.EventResults)
        {
            case JettyEventResults.Successful:
                // User selected a template so use it.
                if (selectedTemplate != null)
                {
                    TalkingPointTitleEditor.Text = selectedTemplate.titleText;
                    // The template's raw content replaces whatever the editor held.
                    TalkingPointContentEditor.Source = RichTextSource.FromString(selectedTemplate.content.raw);
                }

                break;

            default:
                // User cancelled out, so ignore any selection.
                break;
        }
    }
}
