/*
 * Menu destinations, from MainMenu through the feature pages to MyAccount and Logout.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum MenuOption
{
    MainMenu,
    TalkingPoints,
    TalkingPointsAndTemplates,
    Templates,
    PlansAndGuides,
    Checklists,
    Notes,
    Inquiry,
    Posts,
    NewsFeed,
    Contacts,
    MyAccount,
    Logout,
}
