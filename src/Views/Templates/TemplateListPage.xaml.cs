namespace Jetty_Mobile.Views.Templates;

using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.Templates;
using Telerik.Maui.Controls.Compatibility;
using Telerik.Maui.Controls.Compatibility.Common;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

public partial class TemplateListPage : BaseListPage<TemplateModel, TemplateListPageViewModel>
{
    public TemplateListPage(bool asContent = false)
    {
        InitializeComponent();
        BindingContext = _viewModel;
        
        if (asContent == true)
        {
            // when added to viewholder as page content, get data once page has fully loaded on screen.
            OnAppearing();
            // OnAppearing runs first so LoadOnDemandMode is set before the first load, since a
            // page hosted as content is not pushed through navigation.
            LoadItemList(true);
        }
    }

    // ===========================================
    // PAGE LIFECYCLE
    // ===========================================
    protected override void OnAppearing()
    {
        // on ios LoadOnDemandMode is buggy with custom scroll bar, so set to manual mode.
        if (_isIOS == true)
        {
            this.ItemList.LoadOnDemandMode = LoadOnDemandMode.Manual;
        }
        else
        {
            this.ItemList.LoadOnDemandMode = LoadOnDemandMode.Automatic;
        }
        
        base.OnAppearing();
    }
    
    // ===========================================
    // EVENT HANDLING & COMMANDS
    // ===========================================
	/// <summary>
	/// shows the detail page with the selected item, or a new item if no item is selected. If the template folder also contains a sub folder, show the sublist page instead
	/// </summary>
	protected override async void ShowDetailPage(TemplateModel selectedItem)
	{
		// show detail page
		if (selectedItem == null)
		{
			// add new item
			await Navigation.PushAsync(new TemplateDetailPage(null));
		}
		else
		{
            // check if it has sub lists
            int childCount = await _viewModel.GetSubListItemsCount(selectedItem);
            
            // A template with any child items opens the sub list instead of its own details.
            if (childCount > 0)
            {
                await Navigation.PushAsync(new TemplateSubListPage(selectedItem, null));
            }
            else
            {
			    // show details of selected item
			    await Navigation.PushAsync(new TemplateDetailPage(selectedItem));
            }
		}
	}
    
    /// <summary>
	/// share event for template list item. this sends it to the standard os share options
    /// Normally it would be better to create a custom share drawer, like in the activity list, but this is simple enough 
    /// single items that the os share list works well.
	/// </summary>
    private async void OnShareItemTapped(object sender, TappedEventArgs e)
    {
        try
        {
            // If the sender is not a View or its binding context is not a TemplateModel, the
            // exception that follows is caught below and no share sheet opens.
            View view = sender as View;
            TemplateModel item = view.BindingContext as TemplateModel;
            
            _viewModel.SetSelectedItem(item);

            // Any failure from the share request is also dropped by the empty catch, so the user
            // gets no message.
            await Share.Default.RequestAsync(new ShareTextRequest
            {
                Text = item.titleText + ": " + item.contentText,
                Title = "Share",
                Subject = "Jetty Template"
            });
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// OnListItemHold either swipes the item (based on platform) or directly sets the list to swipe mode.
    /// </summary>
    protected virtual void OnListItemHold(object sender, ItemHoldEventArgs e)
    {
        bool handleEvent = true;
        if (_itemListView != null)
        {
            // end swipe. This may happen on Android on iOS as well, before BeginSwipeLTR is fired.
            if (_itemListView.IsSwiped == true)
            {
                // A hold while a row is already swiped only closes that swipe; no item is selected
                // and no detail page opens.
                handleEvent = false;
                _itemListView.EndItemSwipe(false);
            }
        }

        if (handleEvent == true)
        {
            _viewModel.SetSelectedItem(e.Item as TemplateModel);
        
            // Registered before the push so update notifications sent while the detail page is
            // open reach this page.
            _messenger.Register<DataUpdatedNotification<TemplateModel>>(this, OnDataItemUpdatedNotification);
            Navigation.PushAsync(new TemplateDetailPage(_viewModel.SelectedItem));
        }
    }
    
    // ===========================================
    // GESTURE RECOGNISER HANDLERS
    // ===========================================
    private void OnListItemDeleteTapped(System.Object sender, TappedEventArgs e)
    {
        // process standard delete event
        ListItemDeleteTappedHandler(sender, e);
    }
}
