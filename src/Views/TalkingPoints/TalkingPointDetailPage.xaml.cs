/*
 * Backs a page for editing a talking point's rich text and its categories. The constructor builds
 * the view model from an optional model, binds it and hands the Quill editor to the base page's
 * wiring. Saving shows a wait indicator, then calls SaveAndClose when the saved item's id is 0 and
 * SaveData otherwise. Adding a category goes through a popup and a messenger message, whose
 * handler asks the view model to add the category and appends a delete-button-and-label row to
 * CatList. Deleting asks for confirmation first, and the toolbar is refreshed after each
 * successful add or delete.
 */
using System;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.TalkingPoints;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Services;

namespace Jetty_Mobile.Views.TalkingPoints;

public partial class TalkingPointDetailPage : JettyRichTextPage<TalkingPointModel, TalkingPointDetailPageViewModel>
{
    /// <summary>
    /// A null talkingPoint is passed to the view model unchanged. The view model is created before
    /// binding and wiring so that both see the same instance.
    /// </summary>
    public TalkingPointDetailPage(TalkingPointModel talkingPoint = null)
    {
        InitializeComponent();

        _viewModel = new TalkingPointDetailPageViewModel(talkingPoint);

        BindingContext = _viewModel;

        // Editor adjusts on its own
        AdjustsHeightForKeyboard = false;

        // We don't implement Tag editing at this time
        CanInjectTalkingPoints = false;

        WireupEditor(QuillEditor);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    protected override async void OnSaveClicked(object sender, EventArgs args)
    {
        try
        {
            // Any exception from the wait popup or the save calls is logged here instead of
            // escaping the async void handler.
            await ShowPleaseWait("TalkingPointDetailPage OnSaveClicked");

            if (_viewModel.SavedItem.id == 0)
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
            ErrLog.Log(ex);
        }
    }

    protected async void OnCategoryTapped(object sender, EventArgs args)
    {
        // A handler is registered on each tap, and the handler removes itself on the first
        // notification. The messenger allows one handler per recipient and message type, so that
        // removal is what lets a later tap register again.
        _messenger.Register<ItemSelectedNotification<CategoryModel>>(this, new MessageHandler<object, ItemSelectedNotification<CategoryModel>>(OnCategorySelectedNotification));

        // Open Category selection popup
        await MopupService.Instance.PushAsync(new MauiTPCategoryPopup(_viewModel.EditItem.talking_points_category, true), true);
    }

    private async void OnCategorySelectedNotification(object r, ItemSelectedNotification<CategoryModel> n)
    {
        // unregister this notification
        _messenger.Unregister<ItemSelectedNotification<CategoryModel>>(this);

        // A notification without a selection only unregisters and changes nothing else.
        if (n.WasSelected)
        {
            // Category was selected for this talking point
            CategoryModel newCategory = await _viewModel.AddCategory(n.ItemSelected.id);

            // Create a new Category/Detail item to the list
            HorizontalStackLayout newStack = new HorizontalStackLayout();

            // The new category is stored as the button's BindingContext, which
            // OnCategoryDeleteClicked reads back to know which category to delete. AutomationId
            // carries the category id as text.
            ImageButton newDelButton = new ImageButton()
            {
                Source = "light_delete_medium.png",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                MaximumHeightRequest = 32,
                MaximumWidthRequest = 32,
                Aspect = Microsoft.Maui.Aspect.Center,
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
                Margin = new Microsoft.Maui.Thickness(3, 0, 5, 0)
            };

            newStack.Add(newCatLabel);

            CatList.Add(newStack);

            UpdateToolbar();

            return;
        }
    }

    /// <summary>
    /// Only senders whose BindingContext is a CategoryModel get through; any other click is
    /// ignored.
    /// </summary>
    private async void OnCategoryDeleteClicked(object sender, EventArgs e)
    {
        // Get what was clicked on
        if (sender is View senderControl)
        {
            // Get the link to the control in the context
            object control = senderControl.BindingContext;

            // What type of object is clicked on? Cast to corresponding type
            CategoryModel category = control as CategoryModel;

            if (category != null)
            {
                // CategoryModel clicked on
                string confirmDelete = string.Format(AppStrings.ConfirmDelete, category.name);

                // Display message 
                bool okToDelete = await DisplayMessagePopup(AppStrings.PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);

                // Answering No leaves the category and the toolbar untouched.
                if (okToDelete)
                {
                    bool ok = await _viewModel.DeleteCategory(category.id);
                    // The toolbar is refreshed only when the view model reports that the delete
                    // succeeded.
                    if (ok)
                    {
                        UpdateToolbar();
                    }
                }

                return;
            }
        }
    }
    #region Events

    #endregion

    /// <summary>
    /// The title is filled only when the title editor is empty, so a title already typed survives.
    /// For example, an existing "Intro" stays while the editor content is replaced.
    /// </summary>
    public override void UpdateRichTextContent(string title, string content)
    {
        if (string.IsNullOrEmpty(TalkingPointTitleEditor.Text))
        {
            TalkingPointTitleEditor.Text = title;
        }
        // Now let the base continue to set content for the editor
        base.UpdateRichTextContent(title, content);
    }

}
