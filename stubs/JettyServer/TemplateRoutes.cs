// Stand-in for the customer's WordPress site (Jetty plug-in): Jetty templates (page-like: parent folders, menu_order, status).
using System.Text.Json.Nodes;

namespace JettyServer;

public static class TemplateRoutes
{
    public static readonly PostTypeDef Definition = new()
    {
        Type = "templates",
        Route = "jetty/vbeta1/templates",
        SeedKey = "templates",
        Hierarchical = true,
        ToJson = Json,
    };

    /// <summary>The app calls both /templates and /Templates; routes match case-insensitively, as WordPress's do.</summary>
    public static void Map(RouteGroupBuilder jetty) => PostTypes.Map(jetty, "/templates", Definition);

    private static JsonObject Json(HttpContext ctx, JettyStore store, PostItem item, bool edit)
    {
        var json = PostTypes.BaseJson(ctx, item, edit, excerpt: false);
        json["parent"] = item.Parent;
        json["menu_order"] = item.MenuOrder;
        json["hasChildren"] = store.Posts.Any(p => p.Type == item.Type && p.Parent == item.Id && p.Status != "trash");
        return json;
    }
}
