/*
 * Edits one inquiry through an InquiryDetailPageViewModel that the page builds from the given
 * model and uses as its binding context. On the first appearance, the page shows the wait
 * indicator and loads the view model's lists, then refreshes the toolbar and hides the indicator.
 * Most handlers pass an edit (activity entry, tags, categories, owner, status) to the view model
 * and then call UpdateToolbar, so the toolbar follows the edit state. Size and button events call
 * HandleSoftKeyboard, which resizes the activity editor a second later depending on whether the
 * soft keyboard is showing.
 */
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Events;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.Contacts;
using Jetty_Mobile.Models.Inquiry;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.Models.Tags;
using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.Inquiry;
using Jetty_Mobile.Views.Contacts;
using Jetty_Mobile.Views.Users;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using Telerik.Maui.Controls;


using CommunityToolkit.Maui.Core.Platform;

using Mopups.Services;


namespace Jetty_Mobile.Views.Inquiry;

public partial class InquiryDetailPage : BaseDetailPage<InquiryModel, InquiryDetailPageViewModel>
{
    /// <summary>
    /// The view model is created and bound before any handler can run, and every handler below
    /// reaches the inquiry only through it.
    /// </summary>
    public InquiryDetailPage(InquiryModel inquiry=null)
    {
        InitializeComponent();
        _viewModel = new InquiryDetailPageViewModel(inquiry);
        this.BindingContext = _viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // As long as the view model reports its lists as loaded, a later appearance skips the wait
        // indicator and the reload.
        if (!_viewModel.ListsLoaded)
        {
            await ShowPleaseWait("InquiryDetailPage OnAppearing");

            // LoadLists is async void and not awaited, so OnAppearing returns at once; LoadLists
            // hides the wait indicator itself when the lists are in.
            LoadLists();
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }

    private async void OnTabChanged(object sender, EventArgs e)
    { 
       // Hides the activity editor's keyboard whenever the tab changes, so the keyboard does not
       // stay open over another tab.
       await ActivityEditor.HideKeyboardAsync();
    }



    private async void LoadLists()
    {
        await _viewModel.LoadLists();

        // The toolbar is refreshed only after the lists are loaded, because its state depends on
        // the loaded data.
        UpdateToolbar();

        await HidePleaseWait("InquiryDetailPage LoadLists");
    }

    private void OnTitleFrameSizeChanged(object sender, EventArgs e)
    {
        HandleSoftKeyboard();
    }

    private void OnCallContact(object sender, TappedEventArgs e)
    { 
        // On devices without a phone dialer the tap does nothing.
        if (PhoneDialer.Default.IsSupported)
        {
            PhoneDialer.Default.Open(_viewModel.EditItem.contact.phone);
        }
    }

    private async void OnContactInfo(object sender, TappedEventArgs e)
    {
        await MopupService.Instance.PushAsync(new ContactDetailsPopup(_viewModel.EditItem.contact));
    }

    private void OnAddActivityButtonClicked(object sender, EventArgs e)
    {
        // The editor is resized and the activity picker loses focus before the entry area is
        // shown.
        HandleSoftKeyboard();
        ActivityPicker.Unfocus();
        _viewModel.ShowActivityEntry();
    }



    private void OnActivityEntryTextChanged(object sender, TextChangedEventArgs e)
    {
        _viewModel.ActivityEntryChanged();
    }

    private void OnActivityTypeIndexChanged(object sender, EventArgs e)
    {
        _viewModel.ActivityEntryChanged();
    }

    private void OnCancelActivityButtonClicked(object sender, EventArgs e)
    {
        HandleSoftKeyboard();
        _viewModel.HideActivityEntry();
    }

    private async void OnSaveActivityButtonClicked(object sender, EventArgs e)
    {
        HandleSoftKeyboard();

        await ShowPleaseWait("InquiryDetailPage OnSaveActivityButtonClicked");

        // SaveActivity is not awaited; it hides the wait indicator itself, whatever the result.
        SaveActivity();
    }

    private async void SaveActivity()
    {
        bool success = await _viewModel.AddActivityEntry();

        await HidePleaseWait("InquiryDetailPage SaveActivity");

        // On success, the page closes if the chosen activity type is the send-response-and-close
        // value, and otherwise only the entry area is hidden. On failure, an alert is shown and
        // the entry stays open with its text.
        if (success)
        {
            if (_viewModel.SelectedActivityType.value == AppStrings.ActivityTypeValue_SendResponseAndClose)
            {
                CloseMe();
            }
            else
            {
                _viewModel.HideActivityEntry();
            }
        }
        else
        {
            await App.DisplayAlert(AppStrings.Title_SaveError, AppStrings.Message_ActivitySaveError, AppStrings.Button_OK);
        }
        // Runs in all three outcomes, including after CloseMe.
        UpdateToolbar();
    }

    private void OnActivityFrameSizeChanged(object sender, EventArgs e)
    { 
        HandleSoftKeyboard();
    }

    private void OnActivityFrameHeaderSizeChanged(object sender, EventArgs e)
    {
        HandleSoftKeyboard();
    }

    private void OnActivityEntrySizeChanged(object sender, EventArgs e)
    {
        HandleSoftKeyboard();
    }

    private async void HandleSoftKeyboard()
    {
        // The check runs a second after the triggering event. Each call schedules its own check,
        // so a burst of size changes gives several checks, and the last one sets the height.
        await Task.Delay(1000);

        try
        {
            // The editor is 450 high while the keyboard shows and 200 otherwise; any exception
            // from the check is swallowed and leaves the height unchanged.
            if (ActivityEditor.IsSoftKeyboardShowing())
            {
                ActivityEditor.HeightRequest = 450;
            }
            else
            {
                ActivityEditor.HeightRequest = 200;
            }
        }
        catch {}
    }


    private void OnStartTemplateSelection(object sender, EventArgs e)
    { 

    }

    private void OnTemplateSelected(object sender, JettyEventArgs e)
    {
        // The selector's last template is read first but used only when the event reports success.
        TemplateModel selected = TemplateSelector.LastSelectedTemplate;

        if (e.EventResults != JettyEventResults.Successful)
        {
            return;
        }
        if (selected != null)
        {
            // Appends at the end of the editor text: the template's content text, or its title
            // text when the content is null or empty. Example: "Hi " plus content "Thanks" gives
            // "Hi Thanks".
            if (String.IsNullOrEmpty(selected.contentText))
            {
                ActivityEditor.Text += selected.titleText;
            }
            else
            {
                ActivityEditor.Text += selected.contentText;
            }
        }

    }

    private void OnStartTalkingPointSelection(object sender, EventArgs e)
    { 

    }

    private void OnTalkingPointSelected(object sender, JettyEventArgs e)
    {
        TalkingPointModel selected = TalkingPointSelector.LastSelectedTalkingPoint;

        if (e.EventResults != JettyEventResults.Successful)
        {
            return;
        }
        if (selected != null)
        {
            ActivityEditor.Text += selected.contentText;
            // The talking point's text is appended and the view model is marked dirty.
            _viewModel.IsDirty = true;
        }

    }


    private void StartEditingActivity(object sender, JettyEventArgs e)
    { 

    }

    private void EndEditingActivity(object sender, JettyEventArgs e)
    { 

    }

    private bool IsSoftKeyboardVisible(JettyEventArgs e)
    {
        // True only for the exact message "Keyboard".
        switch (e.Message)
        {
            case "Keyboard":
                return true;

            default:
                return false;
        }
    }

    private void OnSortTapped(object sender, TappedEventArgs e)
    {
        _viewModel.ToggleSortDirection();
    }

    private void OnTagEntryTextChanged(object sender, TextChangedEventArgs e)
    {
        _viewModel.TagEntryTextChanged();
    }

    private async void OnTagAddClicked(object sender, EventArgs e)
    {
        try
        {
            // A tag that already exists is not added; the user gets an alert instead. In either
            // case the toolbar is refreshed, and any exception is logged with no alert.
            if (_viewModel.EnteredTagExists())
            {
                await App.DisplayAlert(AppStrings.Title_SaveError, AppStrings.Message_TagExists, AppStrings.Button_OK);
            }
            else 
            {
                _viewModel.AddEnteredTag();
            }

            UpdateToolbar();
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }

    }


    private async void OnTagDeleteClicked(object sender, EventArgs e)
    {
        View senderView = sender as View;
        if (senderView != null)
        {
            // The tag comes from the tapped view's binding context; a null sender or a context
            // that is not a TagModel ends the handler silently.
            TagModel tag = senderView.BindingContext as TagModel;
            if (tag != null)
            {
                string confirmDelete = string.Format(AppStrings.ConfirmDelete, tag.name);
                bool okToDelete = await DisplayMessagePopup(AppStrings.PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);
                // The tag is deleted only on Yes; No or the back button (which answers false)
                // keeps it.
                if (okToDelete == true)
                {
                    _viewModel.DeleteTag(tag);
                    UpdateToolbar();
                }
            }
        }
    }

    private void OnInquiryStatusIndexChanged(object sender, EventArgs e)
    { 
        UpdateToolbar();
    }

    private async void OnOwnerTapped(object sender, EventArgs args)
    { 
        // This one-shot handler is registered before the popup opens and unregisters itself on the
        // first notification. The owner is set only when the notification reports a selection.
        _messenger.Register<ItemSelectedNotification<UserModel>>(this, (r, n) =>
        {
            _messenger.Unregister<ItemSelectedNotification<UserModel>>(this);
            if (n.WasSelected)
            {
                _viewModel.SetSelectedOwner(n.ItemSelected);
                UpdateToolbar();
            }
        });

        MauiUserSelectPopup popup = new MauiUserSelectPopup(AppStrings.Title_SelectOwner);
        await ShowPopup(popup, true);

    }

    private void OnCategoryIsSelectedChanged(object sender, EventArgs args)
    {
        View senderView = sender as View;

        if (senderView != null)
        {
            // The category whose selection changed is found through the sender's binding context,
            // and the view model decides what the change means.
            CategoryModel category = senderView.BindingContext as CategoryModel;
            if (category != null)
            { 
                _viewModel.HandleCategorySelectionChanged(category);
                UpdateToolbar();
            }
        }


    }



}
