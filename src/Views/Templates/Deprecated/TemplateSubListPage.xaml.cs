using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.ViewModels.Templates;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Telerik.Maui.Controls.Compatibility;
using Telerik.Maui.Controls.Compatibility.Common;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;
using Telerik.Maui.Controls.Compatibility.ListView;

namespace Jetty_Mobile.Views.Templates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TemplateSubListPage : BaseListPage<TemplateModel, TemplateSubListPageViewModel>
{
    public TemplateSubListPage(TemplateModel? template = null, string? fullBreadcrumb = null)
    {
        InitializeComponent();

        BindingContext = _viewModel;
        _viewModel.ParentTemplate = template;
        if (string.IsNullOrEmpty(fullBreadcrumb))
        {
            _viewModel.DisplayBreadCrumb = "Templates>" + template!.titleText + ">";
        }
        else
        {
            _viewModel.DisplayBreadCrumb = fullBreadcrumb + template!.titleText + ">";
        }
    }

    /************/
    /* Lifecycle Methods */
    protected override void OnAppearing()
    {
        if (_isIOS)
        {
            ItemList.LoadOnDemandMode = LoadOnDemandMode.Automatic;
        }
        else
        {
            // Androids always seem to have trouble with infinite scroll
            ItemList.LoadOnDemandMode = LoadOnDemandMode.Manual;
        }

        // Update title string breadcrumb
        BreadcrumbTrail.AppendTrail(_viewModel.DisplayBreadCrumb);

        base.OnAppearing();
    }

    // Handle H/W back button press
    public override void HandleBackButtonPress()
    {
        CloseMe();
    }

    /********************/
    /* BaseListPage override methods */
    protected override async void ShowDetailPage(TemplateModel selectedItem)
    {
        // show page in editing context, parent template will be edited
        if (selectedItem == null)
        {
            TemplateModel parentTemplate = new TemplateModel(_viewModel.ParentTemplate.id);

            await Navigation.PushAsync(new TemplateDetailPage(parentTemplate));
        } // show child template view
        else
        {
            int childCount = await _viewModel.GetSubListItemsCount(selectedItem);
            // show sublist page and pass entire hierarchy as breadcrumb
            if (childCount > 0)
            {
                await Navigation.PushAsync(new TemplateSubListPage(selectedItem, _viewModel.DisplayBreadCrumb));
            }
            else
            {
                await Navigation.PushAsync(new TemplateDetailPage(selectedItem));
            }
        }
    }

    private void OnShareItemTapped(object? sender, TappedEventArgs e)
    {
        View clickedItem = sender as View;
        TemplateModel Template = clickedItem.BindingContext as TemplateModel;
        ShareItem(Template);
    }

    protected virtual void OnBackTapped(object sender, EventArgs args)
    {
        OnBackButtonPressed();
    }

    private async void ShareItem(TemplateModel item)
    {
        try
        {
            _viewModel.SetSelectedItem(item);
            IShare share = Share.Default;

            await share.RequestAsync(new ShareTextRequest
            {
                Text = item.titleText + ": " + item.contentText,
                Title = "Share",
                Subject = "Jetty Template"
            });
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }
    }

    /// <summary>
    /// Need to share text from template
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual void OnListItemHold(object sender, ItemHoldEventArgs e)
    {
        //User held click on list item, share text from template
        TemplateModel item = e.Item as TemplateModel;
        ShareItem(item);
    }

    /************/
    /* Private Methods */
    private void OnEditTapped(object? sender, TappedEventArgs e)
    {
        bool doEdit = true;
        if (_itemListView is not null)
        {
            // Double check if the list view got swiped, close the swipe and do not edit,
            // works better than using a short/long tap.  Android, however still has problems with
            // the list not swiping back shut.
            if (_itemListView.IsSwiped)
            {
                doEdit = false;
                _itemListView.EndItemSwipe(false);
            }
        }

        // Do not call edit, if the user was closing a swipe widget with this tap.
        if (doEdit)
        {
            try
            {
                View clickedItem = sender as View;
                TemplateModel item = clickedItem.BindingContext as TemplateModel;
                _viewModel.SetSelectedItem(item);

                // Register custom subscriber for data updated message
                _messenger.Register<DataUpdatedNotification<TemplateModel>>(
                    this, OnDataItemUpdatedNotification);

                Navigation.PushAsync(new TemplateDetailPage(_viewModel.SelectedItem));
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
        }
    }

    private void OnEditParentTapped(object? sender, EventArgs e)
    {
        try
        {
            // Register subscriber for data updated message
            _messenger.Register<DataUpdatedNotification<TemplateModel>>(
                this, OnDataItemUpdatedNotification);

            Navigation.PushAsync(new TemplateDetailPage(_viewModel.ParentTemplate));
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }
    }
}
