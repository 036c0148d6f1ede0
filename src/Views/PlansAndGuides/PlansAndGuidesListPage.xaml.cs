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
    protected override async void ShowDetailPage(PlanModel selectedItem)
    {
        await Navigation.PushAsync(new PlansDetailPage(selectedItem));
    }
    private async void OnLoaded(object sender, EventArgs e)
	{
        try
        {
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
            var img = sender as View;
            var item = img!.BindingContext as PlanModel;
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
            double otherAccordStuffHeight = 0;
            JettyAccordionItem? jai = sender as JettyAccordionItem;
            var al = jai!.Content as AbsoluteLayout;
            var view = al!.Children.FirstOrDefault();
            var ac = jai!.Parent as JettyAccordion;
            for (int ads = 0; ads < ac!.Items.Count; ads++)
            {
                otherAccordStuffHeight += ac!.Items[ads].Header.MinimumHeightRequest;
            }
            var actualHeight = Height - otherAccordStuffHeight;
            var actualWidth = jai.Window.Width;

            al.SetLayoutFlags(view, AbsoluteLayoutFlags.None);
            al.SetLayoutBounds(view, new Rect(0, 0, actualWidth, actualHeight));
            jai.BackgroundColor = Colors.Red;
        }
        catch (Exception ex)
        {

        }
    }
}
