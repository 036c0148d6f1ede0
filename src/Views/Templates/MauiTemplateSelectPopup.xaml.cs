/*
 * Lets the user drill down a template tree and pick one template. Choosing an item that has
 * children pushes the current parent onto _stack and loads the children. Choosing a leaf sends it
 * in an ItemSelectedNotification and closes the popup. Back pops _stack to go up one level, or at
 * the top level sends a notification with no item and closes. Each navigation shows the wait
 * indicator, rebuilds the breadcrumb from _stack and reloads the list, and the reload hides the
 * indicator.
 */
using CommunityToolkit.Maui.Core;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.ViewModels.Templates;
using Jetty_Mobile.Models.Templates;

namespace Jetty_Mobile.Views.Templates;

public partial class MauiTemplateSelectPopup : JettyPopupPage
{

    #region Fields

    TemplateSubListPageViewModel _viewModel = new TemplateSubListPageViewModel();

    private string _templateFilter = "";
    /// <summary>
    /// Holds the parents above the current level, with the immediate parent on top; its count is
    /// the depth below the root.
    /// </summary>
    private Stack<TemplateModel> _stack = new Stack<TemplateModel>();

    #endregion

    #region Constructors

    /// <summary>
    /// parentID and templateTitle seed the root parent template; templateFilter is kept so it can
    /// be restored on returning to the root.
    /// </summary>
    public MauiTemplateSelectPopup(int parentID = 0, string templateFilter = "", string templateTitle = "")
    {
        TemplateModel newModel = new TemplateModel();
        newModel.id = parentID;
        newModel.title.raw = templateTitle;
        _templateFilter = templateFilter;

        InitializeComponent();
        BindingContext = _viewModel;
        _viewModel.ParentTemplate = newModel;
        _viewModel.SearchBarText = templateFilter;
    }

    #endregion

    #region Overrides

    protected async override void OnAppearing()
    {
        // Loads only while the list is empty, so reappearing keeps the current level and items.
        if (_viewModel.ListIsEmpty)
        {
            await ShowPleaseWait("MauiTemplateSelectPopup OnAppearing");
            UpdateBreadcrumbList();
            await LoadItemList(true);
        }

        base.OnAppearing();
    }

    #endregion

    #region Event Handlers

    private async void OnBackButtonTapped(object sender, EventArgs args)
    {
        int itemCount = _stack.Count;
        if (itemCount > 0)
        {
            // Popping the last entry returns to the root, so the original filter is restored
            // there; deeper levels start with empty search text.
            if (itemCount == 1)
            {
                _viewModel.SearchBarText = _templateFilter;
            }
            _viewModel.ParentTemplate = _stack.Pop();
            await ShowPleaseWait("MauiTemplateSelectPopup OnBackButtonTapped");
            UpdateBreadcrumbList(_viewModel.ParentTemplate);
            await LoadItemList(true);
        }
        else
        {
            // Backing out of the root sends the notification with no item.
            _messenger.Send(new ItemSelectedNotification<TemplateModel>(), this);
            CloseMe();
        }
    }
    private void UpdateBreadcrumbList(TemplateModel currentItem = null)
    {
        // Reverse yields bottom-first, so the path reads from root to current. For example, with a
        // stack of root (empty title) and A, and current B, the result is "Templates>A>B".
        string newBreadcrumb = "Templates";
        foreach (var item in _stack.Reverse())
        {
            if (!string.IsNullOrEmpty(item.titleText))
            {
                newBreadcrumb += ">" + item.titleText;
            }
        }
        if (currentItem != null)
        {
            if (!string.IsNullOrEmpty(currentItem.titleText))
            {
                newBreadcrumb += ">" + currentItem.titleText;
            }
        }
        _viewModel.DisplayBreadCrumb = newBreadcrumb;
        // The trail control is updated on the UI thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            BreadcrumbTrail.AppendTrail(newBreadcrumb);
        });
    }
    protected async Task LoadItemList(bool resetList = true)
    {
        // Hides the wait indicator whether or not the caller showed one.
        await _viewModel.LoadItemList(resetList, 100, 50);
        await HidePleaseWait("MauiTemplateSeletPopup LoadItemList");
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnAutoSearch(object sender, EventArgs args)
    {

        await ShowPleaseWait("MauiTemplateSelectPopup OnAutoSearch");
        await LoadItemList(true);
    }

    private async void OnRefreshList(object sender, EventArgs e)
    {
        await LoadItemList(true);
        _viewModel.IsListRefreshing = false;
    }

    /// <summary>
    /// Passes false so the existing items are not reset before more are loaded.
    /// </summary>
    protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
    {
        await ShowPleaseWait("MauiTemplateSelectPopup OnLoadMoreItems");
        await LoadItemList(false);
    }

    private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        TemplateModel selectedItem = e.SelectedItem as TemplateModel;
        // The child count decides between drilling down and returning the item as the final
        // choice.
        int childCount = await _viewModel.GetSubListItemsCount(selectedItem);
        if (childCount > 0)
        {
            // The current parent is pushed before it is replaced so Back can restore it.
            _stack.Push(_viewModel.ParentTemplate);
            _viewModel.ParentTemplate = selectedItem;
            _viewModel.SearchBarText = "";
            await ShowPleaseWait("MauiTemplateSelectPopup OnItemSelected");
            UpdateBreadcrumbList(selectedItem);
            await LoadItemList(true);
        }
        else
        {
            _messenger.Send(new ItemSelectedNotification<TemplateModel>(selectedItem), this);
            CloseMe();
        }
    }

    private void OnTouched(object sender, TouchGestureCompletedEventArgs e)
    {
    }
    #endregion
}
