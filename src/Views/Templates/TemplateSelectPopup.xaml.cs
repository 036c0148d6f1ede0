using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.ViewModels.Templates;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.Views.Templates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TemplateSelectPopup : JettyPopupPage
{
    #region Public and private variables
    private TemplateSubListPageViewModel _viewModel = new TemplateSubListPageViewModel();
    private string _templateFilter = "";
    private Stack<TemplateModel> _stack = new Stack<TemplateModel>();
    #endregion

    #region Main Methods
    /// <summary>
    /// Standard constructor
    /// </summary>
    public TemplateSelectPopup(int parentID = 0, string templateFilter = "", string templateTitle = "")
    {
        // This root placeholder becomes the bottom of the stack once the first drill-down happens.
        var emptyModel = new TemplateModel { id = parentID };
        emptyModel.title.raw = templateTitle;
        _templateFilter = templateFilter;
        InitializeComponent();
        BindingContext = _viewModel;
        _viewModel.ParentTemplate = emptyModel;
        _viewModel.SearchBarText = templateFilter;
        
    }

    protected override void OnAppearing()
    {
        if(_isIOS)
            ItemList.LoadOnDemandMode = Telerik.Maui.Controls.Compatibility.Common.LoadOnDemandMode.Manual;
        else
            ItemList.LoadOnDemandMode = Telerik.Maui.Controls.Compatibility.Common.LoadOnDemandMode.Automatic;
        // Loading only happens while the list is empty, so reappearing keeps the loaded items.
        if (_viewModel.ListIsEmpty)
        {
            ShowPleaseWait();
            UpdateBreadcrumbList();
            LoadItemList();
        }
        base.OnAppearing();
    }

    void OnBackButtonTapped(object sender, EventArgs args)
    {
        var stackCount = _stack.Count;
        if (stackCount > 0)
        {
            // Popping the last entry returns to the root, so the search text supplied to the
            // constructor is restored.
            if (stackCount == 1)
                _viewModel.SearchBarText = _templateFilter;
            _viewModel.ParentTemplate = _stack.Pop();
            ShowPleaseWait();
            // The popped item is no longer on the stack, so passing it adds its title exactly
            // once.
            UpdateBreadcrumbList(_viewModel.ParentTemplate);
            LoadItemList();
        }
        else
        {
            // With nothing left to go back to, an empty notification tells the recipient that
            // nothing was chosen.
            _messenger.Send(new ItemSelectedNotification<TemplateModel>(), this);
            CloseMe();
        }

    }
    
    void UpdateBreadcrumbList(TemplateModel? currentItem = null)
    {
        var trail = "Templates";
        // Stack enumeration runs top first, so Reverse puts the root first; e.g. stack [root, A]
        // with current B gives "Templates>A>B".
        foreach (var t in _stack.Reverse())
        {
            // Items with an empty titleText add no segment, so an untitled root leaves just
            // "Templates".
            if(!string.IsNullOrEmpty(t.titleText))
                trail = trail + ">" + t.titleText;
        }
        if (currentItem != null)
        {
            if(!string.IsNullOrEmpty(currentItem.titleText))
                trail = trail + ">" + currentItem.titleText;
        }
        _viewModel.DisplayBreadCrumb = trail;
        MainThread.BeginInvokeOnMainThread(() =>
        {
        });
    }
    #endregion

    #region List Methods

    protected virtual async void LoadItemList(bool resetList = true)
    {
        await _viewModel.LoadItemList(resetList);
        HidePleaseWait();
        ItemList.EndRefresh(false);
        ItemList.EndItemSwipe(false);
    }

    /// <summary>
    /// Callback for when the search query timer expires; calls the LoadItemList searching method
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    protected virtual void OnAutoSearch(object? sender, EventArgs args)
    {
        ShowPleaseWait();
        LoadItemList();
    }


    /// <summary>
    /// There are two distinct interactions possible on Items in this list
    /// If the item has no children then it is sent to the recipient and the popup closes
    /// If the Item has any children then it is considered current and the new list shows the children
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    async void OnListItemTapped(object? sender, ItemTapEventArgs e)
    {
        var selectedItem = e.Item as TemplateModel;
        var childCount = await _viewModel.GetSubListItemsCount(selectedItem);
        if (childCount > 0)
        {
            // The current parent is pushed before it is replaced so that Back can return to it.
            _stack.Push(_viewModel.ParentTemplate);
            _viewModel.ParentTemplate = selectedItem;
            // The search text is cleared so the previous level's query does not filter the
            // children.
            _viewModel.SearchBarText = "";
            ShowPleaseWait();
            UpdateBreadcrumbList(selectedItem);
            LoadItemList();
        }
        else
        {
            _messenger.Send(new ItemSelectedNotification<TemplateModel>(selectedItem), this);
            CloseMe();
        }
    }

    /// <summary>
    /// On Mobile we listen for long press on items, in the list
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnListItemHold(object? sender, ItemHoldEventArgs e)
    {
        // Noop
    }

    /// <summary>
    /// Runs the item refresh - used the pull to refresh on the iOS and
    /// droid clients.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnItemListRefreshRequested(object sender, PullToRefreshRequestedEventArgs e)
    {
        ShowPleaseWait();
        LoadItemList(true);
    }

    void OnItemListLoadOnDemand(object sender, EventArgs e)
    {
        ShowPleaseWait();
        // Passing false keeps the loaded items and adds the next batch rather than resetting.
        LoadItemList(false);
    }


    void OnListItemDeleteTapped(object? sender, TappedEventArgs e)
    {
        // Noop
    }


    #endregion
}
