/*
 * A two-tab page: the Notes tab edits the user's own note as HTML in QuillEditor, and the Status
 * board tab lists notes. On the first appearance, the page loads the user's note into the editor,
 * clears the dirty flag, marks the note loaded and loads the list. While the note has unsaved
 * changes, the toolbar shows Save, or Undo when AutoSaveChanges is on. The back button, and
 * opening the side menu with changes, both go through SaveChangesOnLeaving. Opening a listed note
 * pushes NoteDetailPage and registers a one-shot messenger handler that puts the returned note
 * back into the list.
 */
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Notes;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.Notes;
using Jetty_Mobile.Views.Common;

namespace Jetty_Mobile.Views.Notes;

public partial class MauiNoteList : JettyContentPage
{
    /// <summary>
    /// Virtual with an initializer, so a derived page can supply a different view model; the
    /// constructor binds whichever instance this property returns.
    /// </summary>
    protected virtual NoteListPageViewModel _viewModel { get; set; } = new NoteListPageViewModel();

    /// <summary>
    /// Each toolbar item is created once, and only UpdateToolbar adds or removes it. Its Contains
    /// checks keep each item in ToolbarItems at most once.
    /// </summary>
    protected ToolbarItem _undoToolItem;
    protected ToolbarItem _saveToolItem;

    /// <summary>
    /// While a selection is being handled, OnItemSelected returns at once for any further selection
    /// event.
    /// </summary>
    private bool _loading = false;

    public MauiNoteList()
    {
        InitializeComponent();

        _undoToolItem = new ToolbarItem
        {
            IconImageSource = AppImages.Undo
        };

        _saveToolItem = new ToolbarItem
        {
            IconImageSource = AppImages.Save
        };

        _undoToolItem.Clicked += OnUndoClicked;
        _saveToolItem.Clicked += OnSaveClicked;

        BindingContext = _viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // MyNoteLoaded is set only after the note is in the editor, so returning to the page does
        // not reload the note or discard edits.
        if (!_viewModel.MyNoteLoaded)
        {
            await ShowPleaseWait("MauiNoteList OnAppearing");

            // My own note for the Notes tab
            await _viewModel.LoadEditItem();
            await QuillEditor.SetHtml(_viewModel.EditItem.content.raw);
            // Cleared after SetHtml, so the freshly loaded content does not count as an edit.
            _viewModel.IsDirty = false;
            _viewModel.MyNoteLoaded = true;

            // The other notes for the Status board tab
            await LoadItemList(true);
        }
    }

    // ==== Tabs

    private void OnTabChanged(object sender, EventArgs e)
    {
        // sender, not noteTabView: the tab view reports its first tab while the page is built
        var tabView = (JettyTabView)sender;
        // Stores the index and then lets the view model react to it.
        _viewModel.SelectedTab = tabView.SelectedIndex;
        _viewModel.ChangeSelectedTab(tabView.SelectedIndex);
    }

    // ==== Notes tab: my note

    private void OnContentChanged(object sender, EventArgs e)
    {
        // Any editor change marks the note dirty and shows Save or Undo.
        _viewModel.IsDirty = true;
        UpdateToolbar();
    }

    private async Task CollectDataToSave()
    {
        // Focus is dropped before reading. The HTML is read back only when the note is dirty;
        // otherwise EditItem keeps the content it was loaded with.
        if (await QuillEditor.HasFocus())
        {
            await QuillEditor.DropFocus();
        }

        if (_viewModel.IsDirty)
        {
            _viewModel.EditItem.content.raw = await QuillEditor.GetHtml();
        }
    }

    private async void OnSaveClicked(object sender, EventArgs args)
    {
        try
        {
            // Nothing is saved when the view model reports no change.
            if (_viewModel.HasDataChanged())
            {
                await SaveMyNote();
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("OnSaveClicked Error", ex.Message, "OK");
        }
    }

    // true when my note was saved
    private async Task<bool> SaveMyNote()
    {
        await ShowPleaseWait("MauiNoteList OnSaveClicked");

        await CollectDataToSave();

        // Invalid data is never sent: the wait indicator is hidden, the view model's messages are
        // shown, and false is returned.
        if (!_viewModel.IsDataValid())
        {
            await HidePleaseWait("MauiNoteList SaveData Invalid");
            await App.DisplayAlert(AppStrings.Title_ErrorsFound, _viewModel.GetInvalidDataMessage(), AppStrings.Button_OK);
            return false;
        }

        string response = await _viewModel.SaveData();
        await HidePleaseWait("MauiNoteList Data Saved");

        // Success means the response equals AppStrings.SaveData_Ok. Any other response shows the
        // last HTTP error, refreshes the toolbar and returns false.
        if (response != AppStrings.SaveData_Ok)
        {
            await HttpUtil.DisplayLastErrorDialog();
        }

        UpdateToolbar();
        return response == AppStrings.SaveData_Ok;
    }

    // Leaving with changes to my note, as BaseDetailPage does: with auto save on, save; else ask
    // (Yes saves, No discards, Cancel stays). true when the page may be left.
    private async Task<bool> SaveChangesOnLeaving()
    {
        // With auto-save on, the user is not asked and the answer counts as Yes.
        SaveDataResponse saveResponse = AppSettings.AutoSaveChanges ? SaveDataResponse.Yes : await ShowSaveChangesPopup();

        switch (saveResponse)
        {
            case SaveDataResponse.Yes:
                // Leaving is allowed only if the save succeeds; an invalid or failed save keeps
                // the user on the page.
                return await SaveMyNote();

            case SaveDataResponse.No:
                // No restores the saved note, reloads it into the editor and clears the dirty flag
                // before allowing the page to be left.
                _viewModel.UndoChanges();
                await QuillEditor.SetHtml(_viewModel.EditItem.content.raw);
                _viewModel.IsDirty = false;
                UpdateToolbar();
                return true;

            default:
                // Any other answer, such as Cancel, keeps the page open with its changes.
                return false;
        }
    }

    public override async void HandleBackButtonPress()
    {
        try
        {
            // With no changes the page goes back at once; otherwise it goes back only when
            // SaveChangesOnLeaving allows it.
            if (!_viewModel.HasDataChanged() || await SaveChangesOnLeaving())
            {
                base.HandleBackButtonPress();
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("HandleBackButtonPress Error", ex.Message, "OK");
        }
    }

    protected override async void OnMainPageIsPresentedChanged(object sender, EventArgs e)
    {
        try
        {
            // Opening the side menu with unsaved changes first closes it again and reopens it only
            // after the changes are saved or discarded.
            if (_sideMenuIsOpen && _viewModel.HasDataChanged())
            {
                CloseSideMenu();

                if (await SaveChangesOnLeaving())
                {
                    OpenSideMenu();
                }
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("OnMainPageIsPresentedChanged Error", ex.Message, "OK");
        }
    }

    private async void OnUndoClicked(object sender, EventArgs args)
    {
        try
        {
            bool okToUndo = await DisplayMessagePopup(AppStrings.PleaseConfirm, AppStrings.UndoChangesMessage, AppStrings.Button_Yes, AppStrings.Button_No);

            // Undo restores the saved note only after a Yes; the editor is reloaded and the dirty
            // flag cleared, as on loading.
            if (okToUndo)
            {
                _viewModel.UndoChanges();
                await QuillEditor.SetHtml(_viewModel.EditItem.content.raw);
                _viewModel.IsDirty = false;
                UpdateToolbar();
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("OnUndoClicked Error", ex.Message, "OK");
        }
    }

    protected virtual void UpdateToolbar()
    {
        // Queued on the main thread, so callers do not wait. With no change, neither item shows;
        // with changes, Undo shows when auto-save is on and Save shows when it is off. Exceptions
        // are swallowed.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            try
            {
                if (!_viewModel.HasDataChanged())
                {
                    if (ToolbarItems.Contains(_undoToolItem))
                    {
                        ToolbarItems.Remove(_undoToolItem);
                    }

                    if (ToolbarItems.Contains(_saveToolItem))
                    {
                        ToolbarItems.Remove(_saveToolItem);
                    }
                }
                else
                {
                    if (AppSettings.AutoSaveChanges)
                    {
                        if (ToolbarItems.Contains(_saveToolItem))
                        {
                            ToolbarItems.Remove(_saveToolItem);
                        }

                        if (!ToolbarItems.Contains(_undoToolItem))
                        {
                            ToolbarItems.Add(_undoToolItem);
                        }
                    }
                    else
                    {
                        if (ToolbarItems.Contains(_undoToolItem))
                        {
                            ToolbarItems.Remove(_undoToolItem);
                        }

                        if (!ToolbarItems.Contains(_saveToolItem))
                        {
                            ToolbarItems.Add(_saveToolItem);
                        }
                    }
                }
            }
            catch
            {
            }
        });
    }

    // ==== Status board tab: the list of notes

    protected virtual async Task LoadItemList(bool resetList = true)
    {
        // OnLoadMoreItem passes false and the other callers pass true; the view model acts on the
        // flag.
        await _viewModel.LoadItemList(resetList);
        // The indicator is hidden here for every caller, so OnAppearing, OnAutoSearch and
        // OnLoadMoreItem do not hide it themselves.
        await WaitNotificationManager.ForceHidePleaseWait("MauiNoteList LoadItemList");
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnAutoSearch(object sender, EventArgs args)
    {
        await ShowPleaseWait("MauiNoteList OnAutoSearch");
        await LoadItemList(true);
    }

    private async void OnRefreshList(object sender, EventArgs e)
    {
        await LoadItemList(true);
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
    {
        await ShowPleaseWait("MauiNoteList OnLoadMoreItems");
        await LoadItemList(false);
    }

    private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (_loading) return;
        _loading = true;

        // Only a NoteModel is opened; a null selection, such as the one from clearing the list,
        // skips to the reset.
        if (e.SelectedItem is NoteModel selectedItem)
        {
            await ShowPleaseWait("MauiNoteList OnItemSelected");

            _viewModel.SetSelectedItem(selectedItem);
            // Registered before the push so that the notification from the detail page reaches
            // OnDataItemUpdatedNotification.
            _messenger.Register<DataUpdatedNotification<NoteModel>>(this, OnDataItemUpdatedNotification);

            await Navigation.PushAsync(new NoteDetailPage(selectedItem));
            await HidePleaseWait("MauiNoteList OnItemSelected");
        }

        // so that the same note can be opened again
        ItemListView.SelectedItem = null;
        _loading = false;
    }

    // This is a messaging receiver that is called when the note detail page closes
    protected async void OnDataItemUpdatedNotification(object r, DataUpdatedNotification<NoteModel> n)
    {
        // Unregistering first makes the handler one-shot; a notification without an update changes
        // nothing in the list.
        _messenger.Unregister<DataUpdatedNotification<NoteModel>>(this);

        if (n.WasUpdated)
        {
            await _viewModel.UpdateItemInList(n.UpdatedItem);
            await HidePleaseWait("MauiNoteList OnDataItemUpdatedNotification");
        }
    }

    private async void OnItemDelete(object sender, EventArgs e)
    {
        try
        {
            var swipeItem = sender as SwipeItem;
            // The swipe item's binding context is the note; making it the selected item lets
            // SelectedItemName and DeleteSelectedItem refer to it.
            var item = swipeItem.BindingContext as NoteModel;
            _viewModel.SetSelectedItem(item);

            string confirmDelete = string.Format(AppStrings.ConfirmDelete, _viewModel.SelectedItemName);
            bool okToDelete = await DisplayMessagePopup(AppStrings.PleaseConfirm, confirmDelete, AppStrings.Button_Yes, AppStrings.Button_No);
            if (okToDelete)
            {
                await ShowPleaseWait("MauiNoteList OnItemDelete");
                await DeleteSelectedItem();
            }
        }
        catch (Exception ex)
        {
            // On any exception the wait indicator is hidden and the message is shown.
            await HidePleaseWait("MauiNoteList OnItemDelete");
            await App.DisplayAlert("OnItemDelete Error", ex.Message, "OK");
        }
    }

    protected async Task DeleteSelectedItem()
    {
        bool success = await _viewModel.DeleteSelectedItem();
        // The list is reloaded whether or not the delete succeeded.
        await LoadItemList(true);       // refresh the list after the delete

        await HidePleaseWait("MauiNoteList DeleteSelectedItem");

        if (!success)
        {
            var details = HttpUtil.GetLastErrorDetails();
            string msg = string.Format(AppStrings.ErrorDeletingItem, _viewModel.SelectedItemName);
            // The alert title gets the last HTTP error code appended after a space, and the
            // message gets the error details appended after a space.
            await App.DisplayAlert(AppStrings.Title_DeleteError + " " + details.code, msg + " " + details.message, AppStrings.Button_OK);
        }
    }
}
