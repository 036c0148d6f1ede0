/*
 * Side menu page that binds to its own MenuItems list, built by MainMenuItem.BuildMenu(true). A
 * selected entry is handed back through that item's RaiseOnItemSelected.
 */
using Jetty_Mobile.Models.MainMenu;
using System.Collections.ObjectModel;

namespace Jetty_Mobile.Views.Menus;

public partial class MauiSideMenu : ContentPage
{
    public ObservableCollection<MainMenuItem> MenuItems { get; set; } = MainMenuItem.BuildMenu(true);

    public MauiSideMenu()
    {
        InitializeComponent();
        BindingContext = this;
    }

    private void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // A deselection gives a null SelectedItem, which fails this test and is ignored.
        if (e.SelectedItem is MainMenuItem item)
        {
            item.RaiseOnItemSelected();
        }
    }
}
