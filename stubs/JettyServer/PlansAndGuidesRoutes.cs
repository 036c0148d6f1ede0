// Stand-in for the customer's WordPress site (Jetty plug-in): Jetty plans and guides (a post type answered in the plain Jetty shape: id, title, description).
using System.Text.Json.Nodes;

namespace JettyServer;

public static class PlansAndGuidesRoutes
{
    public static readonly PostTypeDef Definition = new()
    {
        Type = "plans_and_guides",
        Route = "jetty/vbeta1/plans-and-guides",
        SeedKey = "plans_and_guides",
        ToJson = Json,
        ApplyExtra = (_, _, item, body) => item.Content = Rest.Str(body, "description") ?? item.Content,
    };

    public static void Map(RouteGroupBuilder jetty) => PostTypes.Map(jetty, "/plans-and-guides", Definition);

    private static JsonObject Json(HttpContext ctx, JettyStore store, PostItem item, bool edit) => new()
    {
        ["id"] = item.Id,
        ["status"] = item.Status,
        ["title"] = item.Title,
        ["description"] = item.Content,
    };
}
