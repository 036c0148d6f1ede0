/*
 * Builds the tiles of the main menu and the entries of the side menu from one list of options, and
 * models each entry as a caption, an icon and a selection event. BuildMenu chooses which entries
 * appear from AppSettings flags and from whether the side-menu variant is wanted. Each entry's
 * handler replaces App.AppMainPage with a newly built page or returns to the main menu. The view
 * calls RaiseOnItemSelected to run that handler.
 */
using System.Collections.ObjectModel;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Views;
using Jetty_Mobile.Views.Checklists;

namespace Jetty_Mobile.Models.MainMenu;

public class MainMenuItem
{
    // build menu 
    public static ObservableCollection<MainMenuItem> BuildMenu(bool isSideMenu = false)
    {
        // The order of the adds is the display order. The main menu gets seven fixed entries plus
        // up to two optional ones, for 7 to 9 in all. The side menu puts Home first and My Account
        // and Logout last, for 10 to 12.
        var output = new ObservableCollection<MainMenuItem>();

        if (isSideMenu)
        {
            output.Add(new MainMenuItem(MenuOption.MainMenu, AppStrings.SideMenu_Home, AppImages.SideMenuHome,
            (sender, e) => App.DisplayMainMenu()));
        }

        // Talking points and templates appear only when AppSettings reports them available. This
        // is checked on each call, so rebuilding the menu reflects the current flags.
        if (AppSettings.AreTalkingPointsAvailable)
        {
            output.Add(new MainMenuItem(MenuOption.TalkingPoints, AppStrings.MainMenu_TalkingPoints,
                isSideMenu ? AppImages.SideMenuTalkingPoints : AppImages.MainMenuTalkingPoints,
                (sender, e) => App.AppMainPage = new AppMainPage(new Jetty_Mobile.Views.TalkingPoints.MauiTalkingPointList())));
        }

        if (AppSettings.AreTemplatesAvailable)
        {
            output.Add(new MainMenuItem(MenuOption.Templates, AppStrings.MainMenu_Templates,
                isSideMenu ? AppImages.SideMenuTemplates : AppImages.MainMenuTemplates,
                (sender, e) => App.AppMainPage = new AppMainPage(new Jetty_Mobile.Views.Templates.MauiTemplateList())));
        }

        output.Add(new MainMenuItem(MenuOption.Checklists, AppStrings.MainMenu_Checklists,
                isSideMenu ? AppImages.SideMenuChecklists : AppImages.MainMenuChecklists,
                (sender, e) => App.AppMainPage = new AppMainPage(new MauiChecklistPage())));

        output.Add(new MainMenuItem(MenuOption.Notes, AppStrings.MainMenu_Notes,
                isSideMenu ? AppImages.SideMenuNotes : AppImages.MainMenuNotes,
                (sender, e) => App.AppMainPage = new AppMainPage(new Jetty_Mobile.Views.Notes.MauiNoteList())));

        output.Add(new MainMenuItem(MenuOption.Inquiry, AppStrings.MainMenu_Inquiry,
                isSideMenu ? AppImages.SideMenuInquiry : AppImages.MainMenuInquiry,
                (sender, e) => App.AppMainPage = new AppMainPage(new Jetty_Mobile.Views.Inquiry.MauiInquiryListPage())));

        output.Add(new MainMenuItem(MenuOption.Posts, AppStrings.MainMenu_Posts,
                isSideMenu ? AppImages.SideMenuPosts : AppImages.MainMenuPosts,
                (sender, e) => App.AppMainPage = new AppMainPage(new Jetty_Mobile.Views.Posts.MauiPostListPage())));

        output.Add(new MainMenuItem(MenuOption.NewsFeed, AppStrings.MainMenu_NewsFeed,
                isSideMenu ? AppImages.SideMenuNews : AppImages.MainMenuNews,
                (sender, e) => App.AppMainPage = new AppMainPage(new Jetty_Mobile.Views.NewsFeed.NewsFeedPage())));

        output.Add(new MainMenuItem(MenuOption.Contacts, AppStrings.MainMenu_Contacts,
                isSideMenu ? AppImages.SideMenuContacts : AppImages.MainMenuContacts,
                (sender, e) => App.AppMainPage = new AppMainPage(new Jetty_Mobile.Views.Contacts.MauiContactListPage())));

        // no plans icon in AppImages
        output.Add(new MainMenuItem(MenuOption.PlansAndGuides,
                isSideMenu ? AppStrings.SideMenu_PlansAndGuides : AppStrings.MainMenu_PlansAndGuides, null,
                (sender, e) => App.AppMainPage = new AppMainPage(new Jetty_Mobile.Views.PlansAndGuides.PlansAndGuidesListPage())));

        // Inside this branch isSideMenu is true, so My Account always takes the side-menu image.
        if (isSideMenu)
        {
            output.Add(new MainMenuItem(MenuOption.MyAccount, AppStrings.MainMenu_MyAccount,
                    isSideMenu ? AppImages.SideMenuMyAccount : AppImages.MainMenuMyAccount,
                    (sender, e) => App.AppMainPage = new AppMainPage(new Jetty_Mobile.Views.MyAccount.MyAccountPage())));

            // Logout only swaps in a new login page; this handler touches no other state.
            output.Add(new MainMenuItem(MenuOption.Logout, AppStrings.SideMenu_Logout, AppImages.SideMenuLogout,
                (sender, e) => App.AppMainPage = new Jetty_Mobile.Views.Login.LoginPage()));
        }

        return output;
    }
    public MenuOption Selection
    {
        get; 
        set;
    }
    public string? Caption
    {
        get; 
        set;
    }
    public ImageSource? Icon
    {
        get; 
        set;
    }
    public double MenuItemWidth
    {
        // Half of the screen width less a 10-unit margin: a 400-wide screen gives (400 - 10) / 2 =
        // 195.
        get => (AppDimensions.ScreenWidth - 10) / 2;
    }

    /// <summary>
    /// Handlers are attached by the constructor, and an item may carry none.
    /// </summary>
    public event EventHandler? OnItemSelected;

    // ctors
    public MainMenuItem()
    {
    }
    public MainMenuItem(MenuOption selection, string caption, ImageSource? icon, EventHandler? onSelected = null)
    {
        Selection = selection;
        Caption = caption;
        Icon = icon;
        // Adding a null handler leaves the event without subscribers.
        OnItemSelected += onSelected;
    }

    public void RaiseOnItemSelected()
    {
        // Does nothing when no handler is attached; otherwise it passes the item itself as the
        // sender.
        OnItemSelected?.Invoke(this, EventArgs.Empty);
    }
}
