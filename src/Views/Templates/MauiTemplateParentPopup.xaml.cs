/*
 * Shows a list of template parents for the user to pick from. The view model holds the list and
 * does the filtering and downloading, and the page hands search, refresh and load-more events to
 * it. The choice goes back to listeners as an ItemSelectedNotification sent through the messenger,
 * and an empty notification is also sent whenever the popup disappears.
 */
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.ViewModels.Templates;
using Mopups.Services;

namespace Jetty_Mobile.Views.Templates;

public partial class MauiTemplateParentPopup : JettyPopupPage
{
    private TemplateParentSelectionPopupViewModel _viewModel = new TemplateParentSelectionPopupViewModel();
    public MauiTemplateParentPopup()
    {
        InitializeComponent();
        BindingContext = _viewModel;
    }

    protected override void OnDisappearing()
    {
        // With no item, listeners are still notified when the popup is closed without a choice.
        _messenger.Send(new ItemSelectedNotification<TemplateParentModel>(), this);
        base.OnDisappearing();
    }

    private void OnAutoSearch(object sender, EventArgs args)
    {
        _viewModel.FilterParents();
    }

    private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // The "as" cast gives null for anything that is not a TemplateParentModel, and that null
        // is sent on as is.
        var itemSelected = e.SelectedItem as TemplateParentModel;
        _messenger.Send(new ItemSelectedNotification<TemplateParentModel>(itemSelected), this);
        CloseMe();
    }

    private async void OnRefreshList(object sender, EventArgs e)
    {
        await DownloadList();
        // Reset only after the download finishes, so the refresh indicator stops spinning.
        _viewModel.IsListRefreshing = false;
    }

    private async Task DownloadList()
    {
        await _viewModel.DownloadList();
    }

    private async void OnLoadMoreItem(object sender, EventArgs e)
    {
        await DownloadList();
    }

    private void OnBackButtonTapped(object sender, EventArgs args)
    {
        CloseMe();
    }
}
