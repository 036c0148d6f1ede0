// Stand-in for the customer's WordPress site (Jetty plug-in): the contacts' taxonomies (user_tags, subscriptions, groups); contacts themselves are WordPress users.
namespace JettyServer;

public static class ContactRoutes
{
    public static void Map(RouteGroupBuilder wp)
    {
        Taxonomies.MapList(wp, "user_tags");
        Taxonomies.MapDetail(wp, "user_tags");
        Taxonomies.MapList(wp, "subscriptions");
        Taxonomies.MapDetail(wp, "subscriptions");
        Taxonomies.MapList(wp, "groups");
    }
}
