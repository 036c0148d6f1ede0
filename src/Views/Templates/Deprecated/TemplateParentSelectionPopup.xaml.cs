/*
 * Shows a popup where the user picks a template parent from a list that can be filtered by
 * auto-search and refreshed by pulling down. Tapping an item sends that parent through the
 * messenger and then closes the popup. Each time the page disappears it also sends a notification
 * that carries no item.
 */
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.ViewModels.Templates;

namespace Jetty_Mobile.Views.Templates;

public partial class TemplateParentSelectionPopup : JettyPopupPage
{
    /// <summary>
    /// Stays null until the first pull-to-refresh sets it.
    /// </summary>
    JettyRadListView _listView = null;
    private TemplateParentSelectionPopupViewModel _viewModel = new TemplateParentSelectionPopupViewModel();
    
    public TemplateParentSelectionPopup()
    {
        InitializeComponent();
        BindingContext = _viewModel;
    }
    
    protected override void OnDisappearing()
    {
        _messenger.Send(new Helpers.AppMessaging.Messages.Common.ItemSelectedNotification<Models.Templates.TemplateParentModel>(), this);
        base.OnDisappearing();
    }

    private void OnAutoSearch(object sender, EventArgs args)
    {
        _viewModel.FilterParents();
    }

    private void OnListItemTapped(object sender, Telerik.Maui.Controls.Compatibility.DataControls.ListView.ItemTapEventArgs e)
    {
        // An item that is not a TemplateParentModel becomes null, and null is then sent as the
        // selection.
        var parent = e.Item as Models.Templates.TemplateParentModel;
        _messenger.Send(new Helpers.AppMessaging.Messages.Common.ItemSelectedNotification<Models.Templates.TemplateParentModel>(parent), this);
        CloseMe();
    }
    
    //This handles the pull to refresh and calls the download list method
    private void OnListRefreshRequested(object sender, Telerik.Maui.Controls.Compatibility.DataControls.ListView.PullToRefreshRequestedEventArgs e)
    {
        // Kept so that DownloadList can end the refresh indicator once its awaited download
        // finishes.
        _listView = sender as JettyRadListView;
        DownloadList();
    }

    //This downloads the list
    private async void DownloadList()
    {
        await _viewModel.DownloadList();
        // If the sender was not a JettyRadListView, this is null and the refresh is not ended
        // here.
        if(_listView != null)
            _listView.EndRefresh(false);
    }

    private void OnBackButtonTapped(object sender, EventArgs args)
    {
        CloseMe();
    }

}
