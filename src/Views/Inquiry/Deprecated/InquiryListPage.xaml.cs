/*
 * Shows inquiries in a list page built on a generic base list page. A swipe-to-delete template's
 * DeleteTapped event is routed to ListItemDeleteTappedHandler. After the view model loads more
 * items, the page scrolls to the newest one, and the load-on-demand mode is set per platform on
 * each appearance. Opening a detail page registers a one-shot messenger handler, so an update made
 * there refreshes the matching list item.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Models.Inquiry;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.ViewModels.Inquiry;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Telerik.Maui.Controls.Compatibility.Common;

namespace Jetty_Mobile.Views.Inquiry;

/// <summary>
/// List page for inquiry entities. Grouped by type with 4 ListViews inside the inquiryTabView.
/// </summary>
public partial class InquiryListPage : BaseListPage<InquiryModel, InquiryListPageViewModel>
{
    #region Properties

    private SwipeToDeleteTemplate _swipeTemplate;

    #endregion


    #region Constructors

    public InquiryListPage() : base()
    {
        _swipeTemplate = new();
        _swipeTemplate.DeleteTapped += ListItemDeleteTappedHandler;

        InitializeComponent();
        BindingContext = _viewModel;

        // listen for load more items
        _viewModel.OnLoadedMoreItems += (sender, e) =>
        {
            // Scrolling touches the ListView, so the work is queued onto the UI thread whatever
            // thread raised the event.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // scroll to the last loaded item
                    var items = (AllListView.ItemsSource as ObservableCollection<InquiryModel>)!;
                    // On an empty collection this gives -1 and the indexing throws; the empty
                    // catch swallows that, and also a null source.
                    var itemCount = items.Count - 1;
                    var newItem = items[itemCount];
                    AllListView.ScrollItemIntoView(newItem);
                }
                catch (Exception) { }
            });
        };
    }

    #endregion

    #region Methods

    protected override void OnAppearing()
    {
        // iOS fetches more items automatically while scrolling, and other platforms use manual
        // mode.
        if (_isIOS)
        {
            this.AllListView.LoadOnDemandMode = LoadOnDemandMode.Automatic;
        }
        else
        {
            this.AllListView.LoadOnDemandMode = LoadOnDemandMode.Manual;
        }

        base.OnAppearing();
    }

    protected override async void ShowDetailPage(InquiryModel selectedItem)
    {
        _messenger.Register<DataUpdatedNotification<InquiryModel>>(
            this,
            async (r, n) =>
            {
                // The handler unregisters itself first, so only the first notification after this
                // navigation is handled.
                _messenger.Unregister<DataUpdatedNotification<InquiryModel>>(this);
                if (n.WasUpdated)
                {
                    await _viewModel.UpdateItemInList(n.UpdatedItem);
                }
            });
        await Navigation.PushAsync(new InquiryDetailPage(selectedItem));
    }

    private void OnTabChanged(object sender, EventArgs e)
    {
        _viewModel.ChangeSelectedTab(((JettyTabView)sender).SelectedIndex);
    }

    #endregion
}
