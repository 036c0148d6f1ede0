/*
 * Shows a list of plans that opens a detail page for the selected item and lets the user share an
 * item's title and description through the platform share sheet. After loading, it scrolls the
 * list to its last item and then to the first. When an accordion item's size changes, its content
 * is sized to the page height left after every accordion header's minimum height and to the
 * window's width. The view model comes from the base page and is also the binding context.
 */
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models;
using Jetty_Mobile.Models.PlansAndGuides;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.ViewModels;
using Jetty_Mobile.ViewModels.PlansAndGuides;
using Telerik.Maui.Controls;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Layouts;

namespace Jetty_Mobile.Views.PlansAndGuides;

public partial class PlansAndGuidesListPage : BaseListPage<PlanModel, PlansAndGuidesListPageViewModel>
{
	public PlansAndGuidesListPage()
	{
		InitializeComponent();
		BindingContext = _viewModel;
    }
    /// <summary>
    /// The base list page calls this with the chosen plan, and it pushes a detail page for that
    /// plan onto the navigation stack.
    /// </summary>
    protected override async void ShowDetailPage(PlanModel selectedItem)
    {
        await Navigation.PushAsync(new PlansDetailPage(selectedItem));
    }
    private async void OnLoaded(object sender, EventArgs e)
	{
        try
        {
            // A null ItemsSource makes the count check false and skips scrolling, while a source
            // that is not an IList of plans throws and is logged.
            var items = (IList<PlanModel>)PlanList.ItemsSource;
            if (items?.Count > 0)
            {
                var last = items[items.Count - 1];
                PlanList.ScrollItemIntoView(last);
                PlanList.ScrollItemIntoView(0);
            }
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex, Common.Helpers.CurrentExecutionPath.GetPath(), nameof(OnLoaded), false);
        }
    }
    private async void OnShareItemTapped(object sender, TappedEventArgs e)
	{
        try
        {
            var view = sender as View;
            // The tapped view's binding context is the plan, which becomes the view model's
            // selected item before sharing, so a title "A" with description "B" shares "A: B".
            var item = view!.BindingContext as PlanModel;
            _viewModel.SetSelectedItem(item);
            await Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(
                new Microsoft.Maui.ApplicationModel.DataTransfer.ShareTextRequest
                {
                    Text = item!.Title + ": " + item.description,
                    Title = "Share"
                }
            );
        }
        catch (Exception ex)
        {

        }
    }

    private async void OnSizeChanged(object? sender, EventArgs e)
    {
        try
        {
            double headersHeight = 0;
            JettyAccordionItem? accordionItem = sender as JettyAccordionItem;
            var layout = accordionItem!.Content as AbsoluteLayout;
            var view = layout!.Children.FirstOrDefault();
            var accordion = accordionItem!.Parent as JettyAccordion;
            // With a page height of 800 and three headers of minimum height 50, the content gets
            // 800 - 150 = 650.
            for (int i = 0; i < accordion!.Items.Count; i++)
            {
                headersHeight += accordion!.Items[i].Header.MinimumHeightRequest;
            }
            var actualHeight = Height - headersHeight;
            var actualWidth = accordionItem.Window.Width;

            // Without proportional flags, the bounds are read as absolute sizes.
            layout.SetLayoutFlags(view, AbsoluteLayoutFlags.None);
            layout.SetLayoutBounds(view, new Rect(0, 0, actualWidth, actualHeight));
            accordionItem.BackgroundColor = Colors.Red;
        }
        catch (Exception ex)
        {

        }
    }
}
