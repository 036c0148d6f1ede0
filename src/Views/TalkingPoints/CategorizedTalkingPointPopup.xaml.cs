namespace Jetty_Mobile.Views.TalkingPoints;

using Helpers.AppMessaging.Messages.Common;
using Mopups.Services;

using Resources.Localization;

using ViewModels.TalkingPoints;
using Views.Common;
using Models.Common;
using Models.TalkingPoints;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;



public partial class CategorizedTalkingPointPopup : JettyPopupPage
{
    private CategorizedTalkingPointListViewModel _viewModel = new();

    public CategorizedTalkingPointPopup(string talkingPointFilter="")
    {
        InitializeComponent();
        this.BindingContext = _viewModel;
        // Set after binding and before OnAppearing, so the filter passed in is already in place
        // for the first load.
        _viewModel.SearchBarText = talkingPointFilter;

    }


    protected override async void OnAppearing()
    {
        if (_viewModel.ListIsEmpty)
        {
            // Load records for bound list only when form appears.
            // (OnAppearing() can be called multiple times while moving from detail form.)
            await ShowPleaseWait("CategorizedTalkingPointPopup OnAppearing");
            await LoadItemList(true);
        }
        
        // base.OnAppearing runs only after the first load has finished.
        base.OnAppearing();
    }

    protected async void ShowDetailPage(TalkingPointModel selectedItem)
    {
        await Navigation.PushAsync(new TalkingPointDetailPage(selectedItem));
    }

    protected async Task LoadItemList(bool resetList = true)
    {
        // Load first page of records to fill bound list.
        await _viewModel.LoadItemList(resetList, 100, 50);

        // A force hide is used because OnRefreshList calls this without showing the indicator.
        await WaitNotificationManager.ForceHidePleaseWait("CategorizedTalkingPointPopup LoadListItem");
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnAutoSearch(object sender, EventArgs args)
    {
        // A search has been initiated automatically by the SearchBar being changed by the user.

        await ShowPleaseWait("CategorizedTalkingPointPopup OnAutoSearch");
        await LoadItemList();
    }

    private async void OnRefreshList(object sender, EventArgs e)
    {
        // Handle idle list refresh gesture.
        await LoadItemList();
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
    {
        // Load additional records.
        await ShowPleaseWait("CategorizedTalkingPointPopup OnLoadMoreItems");
        await LoadItemList(false);
    }

    // Send the selected record back to the parent form.
    private void OnItemSelected(object sender, SelectedItemChangedEventArgs e) 
    {
        if (e.SelectedItem is TalkingPointModel talkingPoint)
        {
            // This popup is the sender token. The popup closes right after sending.
            _messenger.Send(new ItemSelectedNotification<TalkingPointModel>(talkingPoint), this);
            CloseMe();
        }
    }

    void OnTouched(object sender, CommunityToolkit.Maui.Core.TouchGestureCompletedEventArgs e)
    {
    }
    

    private void OnBackButtonTapped(object sender, EventArgs args)
    {
        // Send the cancel notification back to the parent form.
        _messenger.Send(new ItemSelectedNotification<TalkingPointModel>(), this);
        CloseMe();
    }
    

    protected async void OnCategoryTapped(object sender, EventArgs args)
    {
        // Register filter criteria notification handler.
        _messenger.Register<ItemSelectedNotification<CategoryModel>>(this, OnCategorySelectedNotification);

        await ShowPleaseWait("CategorizedTalkingPointPopup OnCategoryTapped");

        // Display the filter criteria popup.
        var excludeNone = new List<int>();

        await MopupService.Instance.PushAsync(new MauiTPCategoryPopup(excludeNone, false), true);
    }

    private async void OnCategorySelectedNotification(object r, ItemSelectedNotification<CategoryModel> n)
    {
        // Unregistered on the first reply. Each tap registers again.
        _messenger.Unregister<ItemSelectedNotification<CategoryModel>>(this);

        if (n.WasSelected)
        {
            // When WasSelected is true, ItemSelected is taken to be non-null.
            CategoryModel newCategory = n.ItemSelected!;
            _viewModel.OnTopCategoryChanged(newCategory);
        }

        // The indicator shown on tap is hidden whether or not a category was chosen.
        await WaitNotificationManager.ForceHidePleaseWait("CategorizedTalkingPointPopup OnCategorySelectedNotification");
    }

}
