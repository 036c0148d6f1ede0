/*
 * Displays a plan's details by binding a view model built from the optional plan, then loading
 * that detail each time the page appears.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using Jetty_Mobile.Models.PlansAndGuides;
using Jetty_Mobile.ViewModels.PlansAndGuides;

namespace Jetty_Mobile.Views.PlansAndGuides;

public partial class PlansDetailPage : BaseDetailPage<PlanModel, PlanDetailPageViewModel>
{
    public PlansDetailPage(PlanModel? plan = null)
    {
        InitializeComponent();
        _viewModel = new PlanDetailPageViewModel(plan);
        BindingContext = _viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Runs on every appearance, so returning to the page fetches the detail again.
        await _viewModel.GetPlanDetail();
    }

}
