/*
 * Media-monitoring news feed. On first appearance it shows the please-wait overlay and loads the
 * site's feed settings. It fetches the first page only when the feed is enabled. "Load more"
 * appends further pages.
 */
using Jetty_Mobile.ViewModels.NewsFeed;
using Jetty_Mobile.Views.Common;

namespace Jetty_Mobile.Views.NewsFeed;

public partial class NewsFeedPage : JettyContentPage
{
    protected virtual NewsFeedPageViewModel _viewModel { get; set; } = new NewsFeedPageViewModel();

    public NewsFeedPage()
    {
        InitializeComponent();
        BindingContext = _viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // The guard stops the feed from reloading when the user comes back from another page.
        if (!_viewModel.ListLoaded)
        {
            await ShowPleaseWait("NewsFeedPage OnAppearing");

            // The site's media monitoring settings: its search profiles, or the premium-feature message
            await _viewModel.LoadSettings();

            // When the feed is disabled, no list is requested. The overlay is still hidden below,
            // so the page shows the settings message.
            if (_viewModel.FeedSettings.IsEnabled)
            {
                await LoadItemList(true);
            }

            await WaitNotificationManager.ForceHidePleaseWait("NewsFeedPage OnAppearing");
        }
    }

    protected virtual async Task LoadItemList(bool resetList = true)
    {
        await _viewModel.LoadItemList(resetList);
        await WaitNotificationManager.ForceHidePleaseWait("NewsFeedPage LoadItemList");
    }

    protected virtual async void OnLoadMoreItem(object sender, EventArgs e)
    {
        await ShowPleaseWait("NewsFeedPage OnLoadMoreItems");
        // Passing false keeps the current items and adds the next page. LoadItemList then hides
        // the overlay opened just above.
        await LoadItemList(false);
    }
}
