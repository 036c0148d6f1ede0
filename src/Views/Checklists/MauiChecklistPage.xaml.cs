/*
 * Shows a list of checklists and the tasks of the chosen one, all held in a view model that serves
 * as the page's BindingContext. Appearing, auto-search, pull-to-refresh and load-more all go
 * through LoadItemList, which loads items, then tasks, hides the wait indicator and clears the
 * refreshing flag. Tapping a checklist opens its detail page, and a long press shares it. Task
 * rows bind a checkbox to IsSelected, and checkbox changes are passed on to the view model.
 */
#pragma warning disable
namespace Jetty_Mobile.Views.Checklists;
using System;
using System.Net.Mail;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.StyleSheets;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel.DataTransfer;
public partial class MauiChecklistPage : global::Jetty_Mobile.Views.JettyContentPage
{

    /// <summary>
    /// Created with the page; being virtual lets a subclass supply another view model, and the
    /// constructor binds whatever this getter returns at that moment.
    /// </summary>
    protected virtual global::Jetty_Mobile.ViewModels.Checklists.ChecklistListPageViewModel _viewModel { get; set; } = new global::Jetty_Mobile.ViewModels.Checklists.ChecklistListPageViewModel();
    public MauiChecklistPage()
    {
        InitializeComponent();
        BindingContext = _viewModel;
    }


    /// <summary>
    /// Each appearance, including a return from the detail page, shows the wait indicator and
    /// reloads with the default resetList of true.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await ShowPleaseWait("MauiChecklistPage OnAppearing", null);
        await LoadItemList();
    }


    /// <summary>
    /// Tasks load only after items finish, and the indicator is hidden only after both loads.
    /// OnLoadMoreItem passes false and every other caller uses true; the two numbers are passed to
    /// the view model unchanged.
    /// </summary>
    protected async Task LoadItemList(bool resetList = true)
    {
        await _viewModel.LoadItemList(resetList, 100, 50);
        await _viewModel.LoadTaskList();
        await HidePleaseWait("MauiChecklistPage LoadItemList");
        _viewModel.IsListRefreshing = false;
    }


    /// <summary>
    /// Changing the chosen checklist reloads only its tasks, with no wait indicator.
    /// </summary>
    async void OnChecklistIndexChanged(System.Object sender, System.EventArgs e)
    {
        await _viewModel.LoadTaskList();
    }


    protected virtual async void OnAutoSearch(object sender, EventArgs args)
    {
        await ShowPleaseWait("MauiChecklistPage OnAutoSearch", null);
        await LoadItemList();
    }


    /// <summary>
    /// Unlike the other loaders, this shows no wait indicator first; IsListRefreshing is cleared
    /// again after LoadItemList has already cleared it.
    /// </summary>
    async void OnRefreshList(System.Object sender, System.EventArgs e)
    {
        await LoadItemList();
        _viewModel.IsListRefreshing = false;
    }


    protected virtual async void OnLoadMoreItem(System.Object sender, System.EventArgs e)
    {
        await ShowPleaseWait("MauiChecklistPage OnLoadMoreItems", null);
        await LoadItemList(false);
    }


    /// <summary>
    /// Selections that are not a ChecklistModel, including null when the selection is cleared, are
    /// ignored.
    /// </summary>
    async void OnItemSelected(System.Object sender, Microsoft.Maui.Controls.SelectedItemChangedEventArgs e)
    {
        var selectedItem = e.SelectedItem as Jetty_Mobile.Models.Checklists.ChecklistModel;
        if (selectedItem != null)
        {
            await Navigation.PushAsync(new ChecklistDetailPage(selectedItem));
            return;
        }
    }


    /// <summary>
    /// The pressed view's BindingContext is the row's checklist, marked selected in the view model
    /// before the share sheet opens. Any exception, such as a NullReferenceException from a failed
    /// cast, is swallowed so the gesture cannot crash the page.
    /// </summary>
    async void OnPressHold(System.Object sender, CommunityToolkit.Maui.Core.LongPressCompletedEventArgs e)
    {
        try
        {
            var view = sender as View;
            var item = view.BindingContext as Jetty_Mobile.Models.Checklists.ChecklistModel;
            _viewModel.SetSelectedItem(item);

            IShare share = Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default;
            // Text is built as name plus description in parentheses, so "Dock" and "Daily" give
            // "Dock (Daily)"; the 1×1 rect at the origin gives the share sheet an anchor where the
            // platform needs one.
            await share.RequestAsync(new ShareTextRequest
            {
                Text = string.Concat(item.name, " (", item.description, ")"),
                Title = $"Share {item.name}",
                Subject = $"Jetty Checklist",
                PresentationSourceBounds = new Rect(0, 0, 1, 1)
            });
        }
        catch (Exception ex)
        {
        }
    }


    void OnTouched(System.Object sender, CommunityToolkit.Maui.Core.TouchGestureCompletedEventArgs e) {}
    /// <summary>
    /// Rows whose BindingContext is not a ChecklistTaskModel are skipped.
    /// </summary>
    async Task OnChecklistTaskIsSelectedChanged(object sender, EventArgs args)
    {
        var task = (sender as View)?.BindingContext as Jetty_Mobile.Models.Checklists.ChecklistTaskModel;
        if (task != null)
        {
            await _viewModel.HandleTaskSelectionChanged(task);
        }
    }
    async void OnIsCheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
    {
        await OnChecklistTaskIsSelectedChanged(sender, e);
    }

    /// <summary>
    /// Only flips IsSelected; the task reaches the view model only if the bound checkbox then
    /// raises CheckedChanged.
    /// </summary>
    void OnNameTapped(System.Object s, EventArgs e)
    {
        var task = (s as View)?.BindingContext as Jetty_Mobile.Models.Checklists.ChecklistTaskModel;
        if (task != null)
        {
            task.IsSelected = !task.IsSelected;
        }
    }

    /// <summary>
    /// Each task row is a two-column grid: checkbox and tappable label on the first row, a
    /// separator spanning both columns on the second.
    /// </summary>
    DataTemplate CreateChecklistTaskTemplate()
    {
        return new DataTemplate(() =>
        {
            var grid = new Grid
            {
                RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
                ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
                ColumnSpacing = 10,
                BackgroundColor = Jetty_Mobile.Helpers.Constants.AppColors.AppBackground
            };

            var checkbox = new Jetty_Mobile.Resources.Controls.JettyCheckbox
            {
                Margin = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(checkbox, 0);
            Grid.SetColumn(checkbox, 0);
            checkbox.CheckedChanged += OnIsCheckedChanged;
            checkbox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
            grid.Children.Add(checkbox);

            var nameLabel = new Jetty_Mobile.Resources.Controls.JettyLabel
            {
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 10, 0, 10)
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextColorProperty, "ListItemTextColor");
            nameLabel.SetBinding(Label.TextProperty, "contentText");
            var nameTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            nameTap.Tapped += OnNameTapped;
            nameLabel.GestureRecognizers.Add(nameTap);
            grid.Children.Add(nameLabel);

            var separator = new Jetty_Mobile.Resources.Controls.HorizontalSeparator();
            Grid.SetRow(separator, 1);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            grid.Children.Add(separator);

            var cell = new Jetty_Mobile.Helpers.Views.JettyViewCell();
            // The selected background equals the grid's background, so selecting a row shows no
            // highlight.
            cell.SetValue(Jetty_Mobile.Helpers.Views.JettyViewCell.SelectedBackgroundColorProperty, Jetty_Mobile.Helpers.Constants.AppColors.AppBackground);
            cell.View = grid;
            return cell;
        });
    }
}
