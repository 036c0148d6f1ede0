// Stand-in for the customer's WordPress site (Jetty plug-in): Jetty talking points (hierarchical, menu_order) and their talking_points_category taxonomy.
using System.Text.Json.Nodes;

namespace JettyServer;

public static class TalkingPointRoutes
{
    public static readonly PostTypeDef Definition = new()
    {
        Type = "talkingpoints",
        Route = "jetty/vbeta1/talkingpoints",
        SeedKey = "talkingpoints",
        TermFields = new() { ["talking_points_category"] = "talking_points_category" },
        // The app's GetTalkingPointList builds category=ID (APIEndpoint.SetGreaterThanParam: only when ID > -1).
        QueryAliases = new() { ["category"] = "talking_points_category" },
        Hierarchical = true,
        ToJson = Json,
    };

    public static void Map(RouteGroupBuilder wp, RouteGroupBuilder jetty)
    {
        PostTypes.Map(jetty, "/talkingpoints", Definition);
        Taxonomies.MapList(wp, "talking_points_category");
        Taxonomies.MapCreate(wp, "talking_points_category");
    }

    private static JsonObject Json(HttpContext ctx, JettyStore store, PostItem item, bool edit)
    {
        var json = PostTypes.BaseJson(ctx, item, edit);
        json["parent"] = item.Parent;
        json["menu_order"] = item.MenuOrder;
        json["talking_points_category"] = Rest.IntArray(item.TermIds("talking_points_category"));
        return json;
    }
}
