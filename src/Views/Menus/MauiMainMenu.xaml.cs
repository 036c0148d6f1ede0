/*
 * Shows a main menu page bound to itself, and passes each tapped row on to its menu item so that
 * item can raise its selection event.
 */
using Jetty_Mobile.Models.MainMenu;
using System.Collections.ObjectModel;

namespace Jetty_Mobile.Views.Menus;

public partial class MauiMainMenu : JettyContentPage
{
    public ObservableCollection<MainMenuItem> MenuItems { get; set; } = MainMenuItem.BuildMenu(false);

    public MauiMainMenu()
    {
        InitializeComponent();
        // Binding to the page itself lets bindings reach the page's MenuItems.
        BindingContext = this;
    }

    private void OnMenuItemTapped(object sender, TappedEventArgs e)
    {
        // Taps from anything but a Grid bound to a MainMenuItem are ignored.
        if (sender is Grid grid && grid.BindingContext is MainMenuItem item)
        {
            item.RaiseOnItemSelected();
        }
    }
}
