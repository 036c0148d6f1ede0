/*
 * Provides the shared editing page for one item: a subclass assigns the view model and moves
 * values between its controls and that model in CollectDataToSave and RestoreData. With unsaved
 * changes the toolbar shows Save, or Undo when AutoSaveChanges is on, and shows neither without
 * changes. Leaving by the back button or opening the side menu with pending changes either saves
 * at once or asks to save, discard or cancel. Every save collects, validates, calls the view
 * model's SaveData and treats only AppStrings.SaveData_Ok as success. CloseMe then sends a
 * DataUpdatedNotification to the list that opened the page and pops the page or returns to the
 * main menu.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using CommunityToolkit.Maui.Views;
using Jetty_Mobile.ViewModels;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Models;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Helpers.Utility;

namespace Jetty_Mobile.Views;

/// <summary>
/// _viewModel is never assigned in this class, so a subclass must set it before any handler runs,
/// since every handler dereferences it.
/// </summary>
public abstract class BaseDetailPage<TModel, TViewModel> : JettyContentPage where TModel : BaseModel, new() where TViewModel : BaseDetailPageViewModel<TModel>, new()
{
    /// <summary>
    /// Both items are created once and only added to or removed from ToolbarItems by UpdateToolbar,
    /// so their Clicked handlers stay attached for the page's lifetime.
    /// </summary>
    protected ToolbarItem _undoToolItem;
    protected ToolbarItem _saveToolItem;
    protected TViewModel _viewModel;

    /// <summary>
    /// Flag to determine if this page updates the messenger with a data change
    /// </summary>
    protected bool _dataWasSaved = false;

    public BaseDetailPage()
    {
        _undoToolItem = new ToolbarItem
        {
            IconImageSource = AppImages.Undo
        };

        _saveToolItem = new ToolbarItem
        {
            IconImageSource = AppImages.Save
        };

        _dataWasSaved = false;

        _undoToolItem.Clicked += OnUndoClicked;
        _saveToolItem.Clicked += OnSaveClicked;

        HideSoftInputOnTapped = true;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }

    /// <summary>
    /// Re-evaluates which toolbar button is shown; this class does not subscribe it to anything
    /// itself.
    /// </summary>
    protected virtual void OnDataChanged(object sender, EventArgs e)
    {
        UpdateToolbar();
    }

    protected virtual void OnBackTapped(object sender, EventArgs args)
    {
        OnBackButtonPressed();
    }

    /// <summary>
    /// With no changes the page closes at once; with AutoSaveChanges it saves and closes without
    /// asking; otherwise the popup chooses between saving, closing without saving, or staying.
    /// SaveAndClose is async void, so this method returns before the save ends, and SaveAndClose
    /// hides the please-wait and closes the page itself.
    /// </summary>
    public override async void HandleBackButtonPress()
    {
        try
        {
            if (!_viewModel.HasDataChanged())
            {
                CloseMe();
            }
            else
            {
                if (AppSettings.AutoSaveChanges)
                {
                    await ShowPleaseWait("BaseDetailPage HandleBackButtonPress AutoSaveChanges");
                    SaveAndClose();
                }
                else
                {
                    SaveDataResponse saveResponse = await ShowSaveChangesPopup();

                    switch (saveResponse)
                    {
                        case SaveDataResponse.Yes:
                            await ShowPleaseWait("BaseDetailPage HandleBackButtonPress Save");
                            SaveAndClose();
                            break;

                        case SaveDataResponse.No:
                            CloseMe();
                            break;

                        case SaveDataResponse.Cancel:
                            // stay on page
                            break;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // A failure in the check or popup is logged and the page closes anyway, sending the
            // item only if an earlier save set _dataWasSaved.
            ErrLog.Log(ex);
            CloseMe();
        }
    }

    /// <summary>
    /// Acts only when the side menu is open and there are unsaved changes. With AutoSaveChanges the
    /// data is saved while the menu stays open; otherwise the menu is closed and
    /// PromptToSaveChanges decides whether it reopens.
    /// </summary>
    protected override async void OnMainPageIsPresentedChanged(object sender, EventArgs e)
    {
        try
        {
            if (_sideMenuIsOpen)
            {
                if (_viewModel.HasDataChanged())
                {
                    if (AppSettings.AutoSaveChanges)
                    {
                        await ShowPleaseWait("BaseDetailPage OnMainPageIsPresentedChanged");
                        SaveData();
                    }
                    else
                    {
                        CloseSideMenu();
                        PromptToSaveChanges();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("OnMainPageIsPresentedChanged Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Yes reopens the menu only after a successful save; No rolls the edits back and reopens it;
    /// Cancel keeps the menu closed and the edits in place.
    /// </summary>
    protected virtual async void PromptToSaveChanges()
    {
        try
        {
            SaveDataResponse saveResponse = await ShowSaveChangesPopup();

            switch (saveResponse)
            {
                case SaveDataResponse.Yes:
                    await ShowPleaseWait("BaseDetailPage PromptToSaveChanges");
                    SaveAndOpenMenu();
                    break;

                case SaveDataResponse.No:
                    await UndoChanges();
                    OpenSideMenu();
                    break;

                case SaveDataResponse.Cancel:
                    CloseSideMenu();
                    break;
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("PromptToSaveChanges Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// The default only waits briefly; an override copies control values into the view model, and
    /// every save path awaits it before IsDataValid and SaveData read them.
    /// </summary>
    public virtual async Task CollectDataToSave()
    {
        await Task.Delay(10);
    }

    /// <summary>
    /// The default only waits briefly; an override pushes the view model's reverted values back
    /// into the controls.
    /// </summary>
    public virtual async Task RestoreData()
    {
        await Task.Delay(10);
    }

    /// <summary>
    /// The view model reverts first, then RestoreData refreshes the controls from it, and only then
    /// is the toolbar re-evaluated against the reverted state.
    /// </summary>
    public virtual async Task UndoChanges()
    {
        try
        {
            _viewModel.UndoChanges();
            await RestoreData();
            UpdateToolbar();
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("UndoChanges Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Saves without leaving the page and hides the please-wait the caller showed, either before
    /// the validation alert or right after the server reply. Any reply other than SaveData_Ok is a
    /// failure, reported from HttpUtil's last error, with an open side menu closed first. On
    /// success ApplyDataChanges records the saved state, and _dataWasSaved makes a later CloseMe
    /// send the edited item.
    /// </summary>
    protected virtual async void SaveData()
    {
        try
        {
            await CollectDataToSave();

            if (!_viewModel.IsDataValid())
            {
                await HidePleaseWait("BaseDetailPage SaveData");

                if (_sideMenuIsOpen)
                {
                    CloseSideMenu();
                }

                await App.DisplayAlert(AppStrings.Title_ErrorsFound, _viewModel.GetInvalidDataMessage(), AppStrings.Button_OK);
            }
            else
            {
                string response = await _viewModel.SaveData();
                await HidePleaseWait("BaseDetailPage Data Saved");

                if (response != AppStrings.SaveData_Ok)
                {
                    if (_sideMenuIsOpen)
                    {
                        CloseSideMenu();
                    }

                    await HttpUtil.DisplayLastErrorDialog();
                }
                else
                {
                    _viewModel.ApplyDataChanges();
                    _dataWasSaved = true;
                }

                UpdateToolbar();
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("SaveData Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Same flow as SaveData, but the menu opens only after a successful save; on invalid data or a
    /// failed save it stays closed and the edits remain.
    /// </summary>
    protected virtual async void SaveAndOpenMenu()
    {
        try
        {
            await CollectDataToSave();

            if (!_viewModel.IsDataValid())
            {
                await HidePleaseWait("BaseDetailPage SaveAndOpenMenu Invalid");
                await App.DisplayAlert(AppStrings.Title_ErrorsFound, _viewModel.GetInvalidDataMessage(), AppStrings.Button_OK);
            }
            else
            {
                string response = await _viewModel.SaveData();
                await HidePleaseWait("BaseDetailPage SaveAndOpenMenu Data Saved");

                if (response != AppStrings.SaveData_Ok)
                {
                    await HttpUtil.DisplayLastErrorDialog();
                }
                else
                {
                    _viewModel.ApplyDataChanges();
                    _dataWasSaved = true;
                    UpdateToolbar();
                    OpenSideMenu();
                }
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("SaveAndOpenMenu Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Neither ApplyDataChanges nor UpdateToolbar is called here; success closes the page at once,
    /// while a failure leaves it open with the edits.
    /// </summary>
    protected virtual async void SaveAndClose()
    {
        try
        {
            await CollectDataToSave();

            if (!_viewModel.IsDataValid())
            {
                await HidePleaseWait("BaseDetailPage SaveAndClose Invalid");
                await App.DisplayAlert(AppStrings.Title_ErrorsFound, _viewModel.GetInvalidDataMessage(), AppStrings.Button_OK);
            }
            else
            {
                string response = await _viewModel.SaveData();

                if (response != AppStrings.SaveData_Ok)
                {
                    await HidePleaseWait("BaseDetailPage SaveAndClose Data Saved");
                    await HttpUtil.DisplayLastErrorDialog();
                }
                else
                {
                    // CloseMe sends the notification so that the main page list can update with changes
                    _dataWasSaved = true;
                    await HidePleaseWait("BaseDetailPage SaveAndClose Data Saved");
                    CloseMe();
                }
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("SaveAndClose Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Both branches send a notification, carrying EditItem only after a successful save, so a list
    /// registered for it gets a reply and can unregister.
    /// </summary>
    protected override async void CloseMe()
    {
        try
        {
            if (_dataWasSaved)
            {
                // send notification so that the main page list can update with changes
                _messenger.Send(new DataUpdatedNotification<TModel>(_viewModel.EditItem), this);
            }
            else
            {
                _messenger.Send(new DataUpdatedNotification<TModel>(), this);
                await HidePleaseWait("BaseDetailPage CloseMe");
            }

            // close this detail page and return to main page
            if (Navigation.NavigationStack.Count == 1)
            {
                // the page is its navigation's root (opened from the menu): nothing to pop
                await HidePleaseWait("BaseDetailPage CloseMe Root");
                App.DisplayMainMenu();
            }
            else
                await Navigation.PopAsync();
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("CloseMe Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Does nothing without changes; otherwise shows the please-wait that SaveData later hides.
    /// </summary>
    protected virtual async void OnSaveClicked(object sender, EventArgs args)
    {
        try
        {
            if (_viewModel.HasDataChanged())
            {
                await ShowPleaseWait("BaseDetailPage OnSaveClicked");
                SaveData();
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("OnSaveClicked Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Answering No leaves the edits and toolbar untouched.
    /// </summary>
    protected virtual async void OnUndoClicked(object sender, EventArgs args)
    {
        try
        {
            bool okToUndo = await DisplayMessagePopup(AppStrings.PleaseConfirm, AppStrings.UndoChangesMessage, AppStrings.Button_Yes, AppStrings.Button_No);

            if (okToUndo)
            {
                await UndoChanges();
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("OnUndoClicked Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// The changes run on the main thread. Without changes both items are removed. With changes,
    /// AutoSaveChanges shows only Undo and manual saving shows only Save; for example, edits with
    /// AutoSaveChanges off remove Undo and add Save. The Contains checks stop an item from being
    /// added twice, and any exception is ignored.
    /// </summary>
    protected virtual void UpdateToolbar()
    {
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
}
