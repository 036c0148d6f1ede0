/*
 * Shows a selectable list of users in a popup, using a view model that receives the popup title.
 * The constructor creates the view model, builds the XAML components, then binds them to that view
 * model. Each time the popup appears, it picks a load-on-demand mode for the list based on the
 * platform. An auto-search shows a wait indicator and reloads the list.
 */
using System;
using System.Net.Http;

using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.ViewModels.SelectLists;

using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Mopups.Pages;
using Mopups.Services;
using Telerik.Maui.Controls.Compatibility.Common;


using Microsoft.Maui.Controls;
using Jetty_Mobile.Helpers.Constants;

using Label = Microsoft.Maui.Controls.Label;

using Grid = Microsoft.Maui.Controls.Grid;
using Image = Microsoft.Maui.Controls.Image;
namespace Jetty_Mobile.Views.SelectLists;

public partial class UserSelectListPopup : BaseSelectListPopup<UserModel, UserSelectListViewModel>
{
	public UserSelectListPopup(string popupTitle)
	{
		_viewModel = new UserSelectListViewModel(popupTitle);
		InitializeComponent();
		// The binding context is set after InitializeComponent, so the XAML bindings resolve
		// against this view model.
		BindingContext = _viewModel;
	}
	protected override void OnAppearing()
	{
		//On iOS build, load on demand will be set to manual
		if (_isIOS)
		{
			ItemListView.LoadOnDemandMode = LoadOnDemandMode.Manual;
		}
		else
		{
			ItemListView.LoadOnDemandMode = LoadOnDemandMode.Automatic;
		}
		base.OnAppearing();
	}
	protected override void OnAutoSearch(object sender, EventArgs args)
	{
		// The wait indicator goes up before the reload starts, so it covers the whole reload.
		ShowPleaseWait();
		_viewModel.ReloadItemList();
	}
}
