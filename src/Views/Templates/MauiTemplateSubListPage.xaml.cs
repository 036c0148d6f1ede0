namespace Jetty_Mobile.Views.Templates;

using System;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;

using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.ViewModels.Templates;
using Jetty_Mobile.Views.Common;
using Microsoft.Maui.ApplicationModel.DataTransfer;

/// <summary>
/// The MauiTemplateSubListPage
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MauiTemplateSubListPage : JettyContentPage
{
  /// <summary>
  /// Gets or sets the view model.
  /// </summary>
  /// <value>
  /// The view model.
  /// </value>
  protected virtual TemplateSubListPageViewModel _viewModel { get; set; } = new TemplateSubListPageViewModel();

  /// <summary>
  /// <c>true</c> if [loading]; otherwise, <c>false</c>.
  /// <value>
  ///   <c>true</c> if [loading]; otherwise, <c>false</c>.
  /// </value>
  /// </summary>
  private bool _loading = false;

  /// <summary>
  /// Initializes a new instance of the <see cref="MauiTemplateSubListPage" /> class.
  /// </summary>
  /// <param name="template">The parent template.</param>
  /// <param name="fullBreadcrumb">The full breadcrumb.</param>
  public MauiTemplateSubListPage(TemplateModel? template = null, string? fullBreadcrumb = null)
  {
    this.InitializeComponent();

    // set the page view model as the binding context of the page
    this.BindingContext = this._viewModel;
    // The parent must be set before OnAppearing, whose load lists this template's children.
    _viewModel.ParentTemplate = template;
    if (string.IsNullOrEmpty(fullBreadcrumb))
    {
      // With no breadcrumb passed, a title "A" gives "Templates>A>". A child page then receives
      // that string, so a child titled "B" gives "Templates>A>B>".
      _viewModel.DisplayBreadCrumb = "Templates>" + template.titleText + ">";
    }
    else
    {
      _viewModel.DisplayBreadCrumb = fullBreadcrumb + template.titleText + ">";
    }
  }

  /// <summary>
  /// When overridden, allows application developers to customize behavior when the <see cref="P:Microsoft.Maui.Controls.Page.Appearing" /> event occurs.
  /// </summary>
  protected override async void OnAppearing()
  {
    // The list reloads on every appearance, unlike the select popups, so returning from a detail
    // or child page shows current data.
    base.OnAppearing();
    BreadcrumbTrail.AppendTrail(_viewModel.DisplayBreadCrumb);
    await this.ShowPleaseWait("MauiTemplateSublistPage OnAppearing");
    await this.LoadItemList(true);
  }

  /// <summary>
  /// Loads the item list.
  /// </summary>
  protected virtual async Task LoadItemList(bool resetList = true)
  {
    await _viewModel.LoadItemList(resetList, 100, 50);
    await WaitNotificationManager.ForceHidePleaseWait("MauiTemplateSublistPage LoadItemList");
    // Cleared after every load so a pull-to-refresh indicator stops whatever triggered the load.
    _viewModel.IsListRefreshing = false;
  }

  /// <summary>
  /// Called when [auto search].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="args">The <see cref="EventArgs" /> instance containing the event data.</param>
  protected virtual async void OnAutoSearch(object sender, EventArgs args)
  {
    await this.ShowPleaseWait("MauiTemplateSublistPage OnAutoSearch");
    await this.LoadItemList(true);
  }

  /// <summary>
  /// Called when [refresh list].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
  private async void OnRefreshList(object sender, EventArgs e)
  {
    // No please-wait is shown here because pull-to-refresh shows its own indicator.
    await this.LoadItemList(resetList: true);
    _viewModel.IsListRefreshing = false;
  }

    /// <summary>
    /// Called when [load more item].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
    {
      await this.ShowPleaseWait("MauiTemplateSublistPage OnLoadMoreItems");
      // false keeps the loaded items and appends the next batch.
      await this.LoadItemList(false);
    }

  /// <summary>
  /// Called when [item selected].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The <see cref="SelectedItemChangedEventArgs" /> instance containing the event data.</param>
  private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
  {
    // Selections are dropped while an earlier one is still navigating; ShowDetailPage clears the
    // flag when it finishes.
    if (_loading)
      return;

    _loading = true;
    await ShowPleaseWait("MauiTemplateSublistPage OnItemSelected");
    TemplateModel selectedItem = e.SelectedItem as TemplateModel;
    await this.ShowDetailPage(selectedItem);
  }

  /// <summary>
  /// A null item opens a new template whose parent is the current one. An item with children opens
  /// a nested sublist with the full breadcrumb, and any other item opens its detail page.
  /// </summary>
  protected async Task ShowDetailPage(TemplateModel? selectedItem)
  {
    if (selectedItem == null)
    {
      // Create a new template model with the parent_id set to the current template
      var template = new TemplateModel(_viewModel.ParentTemplate.id);
      // Navigate to the TemplateDetailPage
      await Navigation.PushAsync(new TemplateDetailPage(template));
    }
    else
    {
      int childCount = await _viewModel.GetSubListItemsCount(selectedItem);

      if (childCount > 0)
      {
        // The wait is hidden before the push because the new sublist shows its own wait in
        // OnAppearing, and a later hide would close it.
        await HidePleaseWait("MauiTemplateSublistPage ShowDetailPage");
          await Navigation.PushAsync(new MauiTemplateSubListPage(selectedItem, _viewModel.DisplayBreadCrumb));
      }
      else
      {
        await Navigation.PushAsync(new TemplateDetailPage(selectedItem));
        // Here the wait covers the push and is hidden afterwards.
        await HidePleaseWait("MauiTemplateSublistPage ShowDetailPage");
      }
    }
    // Clearing the flag lets the next selection through.
    _loading = false;
  }

  /// <summary>
  /// Called when [back tapped].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="args">The <see cref="EventArgs" /> instance containing the event data.</param>
  protected virtual void OnBackTapped(object sender, EventArgs args) => this.OnBackButtonPressed();

  /// <summary>
  /// Called when [edit tapped].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The <see cref="TappedEventArgs" /> instance containing the event data.</param>
  private void OnEditTapped(object sender, TappedEventArgs e)
  {
    try
    {
      var view = sender as Microsoft.Maui.Controls.View;
      var item = view.BindingContext as TemplateModel;
      _viewModel.SetSelectedItem(item);

      // The handler unregisters on the first notification, so each edit registers again just
      // before navigating.
      _messenger.Register<DataUpdatedNotification<TemplateModel>>(this, OnDataItemUpdatedNotification);
      this.Navigation.PushAsync(new TemplateDetailPage(_viewModel.SelectedItem));
    }
    catch (Exception ex)
    {
      ErrLog.Log(ex);
    }
  }

  private void OnEditParentTapped(object sender, EventArgs e)
  {
    try
    {
      _messenger.Register<DataUpdatedNotification<TemplateModel>>(this, OnDataItemUpdatedNotification);
      this.Navigation.PushAsync(new TemplateDetailPage(_viewModel.ParentTemplate));
    }
    catch (Exception ex)
    {
      ErrLog.Log(ex);
    }
  }

  /// <summary>
  /// Called when [data item updated notification].
  /// </summary>
  /// <param name="r">The recipient.</param>
  /// <param name="n">The <see cref="DataUpdatedNotification{TModel}" /> instance containing the event data.</param>
  protected async void OnDataItemUpdatedNotification(object r, DataUpdatedNotification<TemplateModel> n)
  {
    // Unregistering first makes the subscription one-shot; the list itself reloads in OnAppearing
    // on return.
    _messenger.Unregister<DataUpdatedNotification<TemplateModel>>(this);
    if (n.WasUpdated)
    {
    }
  }

  /// <summary>
  /// Called when [press hold].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The <see cref="LongPressCompletedEventArgs" /> instance containing the event data.</param>
  private async void OnPressHold(object sender, LongPressCompletedEventArgs e)
  {
    try
    {
      var view = sender as Microsoft.Maui.Controls.View;
      var item = view.BindingContext as TemplateModel;
      _viewModel.SetSelectedItem(item);

      // Tags are stripped so plain text is shared, and a null result becomes an empty string.
      IShare share = Share.Default;
      ShareTextRequest request = new ShareTextRequest
      {
        Text = (HtmlUtil.StripTagsAndKeepFormat(item.content.raw) ?? ""),
        Title = "Share " + item.titleText,
        Subject = "Jetty Template",
        PresentationSourceBounds = new Rect(0, 0, 1, 1)
      };

      await share.RequestAsync(request);
    }
    catch (Exception)
    {
    }
  }

  private async void OnItemShare(object sender, EventArgs e)
  {
    try
    {
      var swipeItem = sender as SwipeItem;
      var item = swipeItem.BindingContext as TemplateModel;
      _viewModel.SetSelectedItem(item);

      IShare share = Share.Default;
      ShareTextRequest request = new ShareTextRequest
      {
        Text = (HtmlUtil.StripTagsAndKeepFormat(item.content.raw) ?? ""),
        Title = "Share " + item.titleText,
        Subject = "Jetty Template",
        PresentationSourceBounds = new Rect(0, 0, 1, 1)
      };
      await share.RequestAsync(request);
    }
    catch (Exception)
    {
    }
  }

  /// <summary>
  /// Called when [touched].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The <see cref="TouchGestureCompletedEventArgs" /> instance containing the event data.</param>
  private void OnTouched(object sender, TouchGestureCompletedEventArgs e)
  {
  }

  /// <summary>
  /// Called when [item deleted].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
  private async void OnItemDelete(object sender, EventArgs e)
  {
    // The item is selected before the prompt is built because SelectedItemName is read from it.
    _viewModel.SetSelectedItem((sender as SwipeItem).BindingContext as TemplateModel);
    string confirmDelete = String.Format(Jetty_Mobile.Resources.Localization.AppStrings.ConfirmDelete, _viewModel.SelectedItemName);
    bool okToDelete = await DisplayMessagePopup(Jetty_Mobile.Resources.Localization.AppStrings.PleaseConfirm, confirmDelete, 
      Jetty_Mobile.Resources.Localization.AppStrings.Button_Yes, Jetty_Mobile.Resources.Localization.AppStrings.Button_No);

    if (okToDelete == true)
    {
      await this.ShowPleaseWait("MauiTemplateSublistPage OnItemDeleted");
      // DeleteSelectedItem reads the item again from the same SwipeItem.
      await DeleteSelectedItem(sender, e);
    }
  }

  /// <summary>
  /// Deletes the selected item.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
  protected async Task DeleteSelectedItem(object sender, EventArgs e)
  {
    var swipeItem = sender as SwipeItem;
    var item = swipeItem.BindingContext as TemplateModel;
    _viewModel.SetSelectedItem(item);

    var success = await _viewModel.DeleteSelectedItem();
    // The list reloads whether or not the delete succeeded, and the wait is hidden before any
    // error alert so the alert is not covered.
    await this.LoadItemList(true);
    await this.HidePleaseWait("MauiTemplateSublistPage DeleteSeletedItem");

    if (!success)
    {
      // Details of the last HTTP failure add the code to the title and the message to the text.
      var details = HttpUtil.GetLastErrorDetails();
      string msg = string.Format(Jetty_Mobile.Resources.Localization.AppStrings.ErrorDeletingItem, _viewModel.SelectedItemName);
      await App.DisplayAlert(Jetty_Mobile.Resources.Localization.AppStrings.Title_DeleteError + " " + details.code,
        msg + " " + details.message,
        Jetty_Mobile.Resources.Localization.AppStrings.Button_OK);
    }
  }

  /// <summary>
  /// Called when [add item].
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
  public async void OnAddItem(object sender, EventArgs e)
  {
    // Registration happens before the blank detail page opens so its save reaches this page.
    _messenger.Register<DataUpdatedNotification<TemplateModel>>(this, OnDataItemAddedNotification);
    await ShowDetailPage(null);
  }

  /// <summary>
  /// Called when [data item added notification].
  /// </summary>
  /// <param name="r">The recipient.</param>
  /// <param name="n">The <see cref="DataUpdatedNotification{TModel}" /> instance containing the event data.</param>
  protected async void OnDataItemAddedNotification(object r, DataUpdatedNotification<TemplateModel> n)
  {
    // Unregistering first makes the subscription one-shot, so each add registers again.
    _messenger.Unregister<DataUpdatedNotification<TemplateModel>>(this);
    if (n.WasUpdated)
    {
    }
  }
}
