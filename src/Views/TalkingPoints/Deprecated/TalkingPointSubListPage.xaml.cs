using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Models.TalkingPoints;
using Jetty_Mobile.ViewModels.TalkingPoints;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.Views.TalkingPoints;

public partial class TalkingPointSubListPage 
    : BaseListPage<TalkingPointModel, TalkingPointSubListPageViewModel>
{
    /// <summary>
    /// Constructor that takes in a parent TalkingPoint object.
    /// </summary>
    /// <param name="talkingPoint">The parent TalkingPoint</param>
    /// <param name="fullBreadcrumb">The breadcrumb of the parent levels</param>
    public TalkingPointSubListPage(TalkingPointModel? talkingPoint = null, string? fullBreadcrumb = null)
    {
        InitializeComponent();
        BindingContext = _viewModel;

        _viewModel.ParentTalkingPoint = talkingPoint;
        // Each level adds one HTML paragraph to the breadcrumb it was given. For example, a null
        // breadcrumb and title "A" give just "<p
        // style='padding:0;margin:0'>&nbsp;&nbsp;>&nbsp;A</p>". A null talking point gives an
        // empty title.
        _viewModel.DisplayBreadCrumb = fullBreadcrumb + "<p style='padding:0;margin:0'>&nbsp;&nbsp;>&nbsp;" + talkingPoint?.titleText + "</p>";
    }

    /// <summary>
    /// Occurs when the apge appears on the screen...
    /// </summary>
    protected override void OnAppearing()
    {
        // On iOS, more items load only on request. Other platforms load automatically as the list
        // scrolls. The mode is set before base.OnAppearing runs.
        if (_isIOS)
        {
            ItemList.LoadOnDemandMode = Telerik.Maui.Controls.Compatibility.Common.LoadOnDemandMode.Manual;
        }
        else
        {
            ItemList.LoadOnDemandMode = Telerik.Maui.Controls.Compatibility.Common.LoadOnDemandMode.Automatic;
        }

        base.OnAppearing();
    }

    /// <summary>
    /// When the back button is pressed, this will be execute
    /// </summary>
    public override void HandleBackButtonPress()
    {
        CloseMe();
    }

    /// <summary>
    /// Shows the details of the current item selected.
    /// </summary>
    /// <param name="selectedItem"></param>
    protected override async void ShowDetailPage(TalkingPointModel selectedItem)
    {
        int childCount = await _viewModel.GetSubListItemsCount(selectedItem);
        // An item with children opens another sub-list one level deeper and carries the current
        // breadcrumb. An item with no children opens the detail page.
        if (childCount > 0)
        {
            await Navigation.PushAsync(new TalkingPointSubListPage(selectedItem, _viewModel.DisplayBreadCrumb));
        }
        else
        {
            await Navigation.PushAsync(new TalkingPointDetailPage(selectedItem));
        }
    }

    private async void OnShareItemTapped(object sender, TappedEventArgs e)
    {
        try
        {
            // Get the tapped button
            View? view = sender as View;

            // Get access to the item that was clicked on
            TalkingPointModel item = view.BindingContext as TalkingPointModel;

            _viewModel.SetSelectedItem(item);

            // The shared text is the title and the content joined by ": ".
            await Share.Default.RequestAsync(new ShareTextRequest
            {
                Text = item.titleText + ": " + item.contentText,
                Title = "Share"
            });

        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// #######################
    /// ## BEGIN BASE PAGE METHODS
    /// #######################
    /// </summary>

    /// <summary>
    /// Back Button on the top of the page
    /// </summary>
    protected virtual void OnBackTapped(object sender, EventArgs args)
    {
        OnBackButtonPressed();
    }

    /// <summary>
    /// When a list item is held down, verifies which item it is and
    /// opens up the details
    /// </summary>
    protected virtual void OnListItemHold(object? sender, ItemHoldEventArgs e)
    {
        bool handleEvent = true;

        // If the ListView is still considered to have a swiped item, make no changes
        if (_itemListView is not null)
        {
            // A hold on a swiped row only closes the swipe and does not open the detail page.
            if (_itemListView.IsSwiped)
            {
                handleEvent = false;
                _itemListView.EndItemSwipe(false);
            }
        }

        if (handleEvent)
        {
            // Sets the selected item
            _viewModel.SetSelectedItem(e.Item as TalkingPointModel);

            // Register to receive the updated data notification
            _messenger.Register<DataUpdatedNotification<TalkingPointModel>>(
                this, 
                OnDataItemUpdatedNotification);

            // The push is not awaited, so the handler returns while navigation runs.
            Navigation.PushAsync(new TalkingPointDetailPage(_viewModel.SelectedItem));
        }
    }

    /// <summary>
    /// Triggered when the delete button on an item is tapped
    /// </summary>
    private void OnListItemDeleteTapped(object? sender, TappedEventArgs e)
    {
        ListItemDeleteTappedHandler(sender, e);
    }
}
