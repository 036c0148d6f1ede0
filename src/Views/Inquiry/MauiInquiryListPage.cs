/*
 * Lists inquiries from a view model bound to the page: appearing, auto-search and pull-to-refresh
 * reload the list, load-more calls the same load without a reset, selection opens a detail page,
 * and tab changes go to the view model. Every load goes through LoadItemList, which hides the wait
 * indicator after the view model finishes.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Views;
using Jetty_Mobile.Models.Inquiry;
using Jetty_Mobile.ViewModels.Inquiry;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Resources.Controls;

namespace Jetty_Mobile.Views.Inquiry;

public partial class MauiInquiryListPage : JettyContentPage
{
    protected virtual InquiryListPageViewModel _viewModel { get; set; } = new InquiryListPageViewModel();
    /// <summary>
    /// Guards OnItemSelected against re-entry, so a second selection made while a detail page is
    /// being pushed is ignored.
    /// </summary>
    private bool _loading = false;

    public MauiInquiryListPage()
    {
        InitializeComponent();
        BindingContext = _viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await ShowPleaseWait("MauiInquiryListPage OnAppearing");

        // Load inquiries on page appearing
        await LoadItemList(true);
    }

    protected virtual async Task LoadItemList(bool resetList = true)
    {
        // Load inquiries
        await _viewModel.LoadItemList(resetList, 100, 50);

        // Runs only after the view model load completes, so the indicator stays up for the whole
        // load.
        await Views.Common.WaitNotificationManager.ForceHidePleaseWait("MauiInquiryListPage LoadItemList");

        // Clearing this flag stops the pull-to-refresh animation.
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnAutoSearch(object sender, EventArgs args)
    {
        await ShowPleaseWait("MauiInquiryListPage OnAutoSearch");

        // Load inquiries on auto search
        await LoadItemList(true);
    }

    private async void OnRefreshList(object sender, EventArgs e)
    {
        // Reload inquiries
        await LoadItemList(true);

        // Disable refresh animation on pull down
        _viewModel.IsListRefreshing = false;
    }

    protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
    {
        await ShowPleaseWait("MauiInquiryListPage OnLoadMoreItems");
        // Passes false for resetList, unlike every other load path.
        await LoadItemList(false);
    }

    private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (_loading)
            return;
        _loading = true;

        await ShowPleaseWait("MauiInquiryListPage OnItemSelected");

        if (e.SelectedItem is InquiryModel selectedItem)
        {
            // Navigate to detail page
            await Navigation.PushAsync(new InquiryDetailPage(selectedItem));
        }

        _loading = false;

        await HidePleaseWait("MauiInquiryListPage OnItemSelected");
    }
    
    private void OnTabChanged(object sender, EventArgs e)
    {
        // Update the ViewModel's selected tab
        _viewModel.SelectedTab = ((JettyTabView)sender).SelectedIndex;
        // The cast throws InvalidCastException if the sender is not a JettyTabView.
        _viewModel.ChangeSelectedTab(((JettyTabView)sender).SelectedIndex);
    }
}
