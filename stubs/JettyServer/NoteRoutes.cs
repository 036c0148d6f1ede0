// Stand-in for the customer's WordPress site (Jetty plug-in): the Jetty status board (team notes, one "<username>: Notes" per user).
using System.Text.Json.Nodes;

namespace JettyServer;

public static class NoteRoutes
{
    public static readonly PostTypeDef Definition = new()
    {
        Type = "status_board",
        Route = "jetty/vbeta1/status_board",
        SeedKey = "notes",
        ToJson = Json,
        ApplyExtra = (_, store, item, body) =>
        {
            item.Template = Rest.Str(body, "template") ?? item.Template;
            PostTypes.ApplyFollowers(store, item, body);
        },
    };

    public static void Map(RouteGroupBuilder jetty) => PostTypes.Map(jetty, "/status_board", Definition);

    private static JsonObject Json(HttpContext ctx, JettyStore store, PostItem item, bool edit)
    {
        var json = PostTypes.BaseJson(ctx, item, edit, excerpt: false);
        json["template"] = item.Template;
        json["followers"] = PostTypes.Followers(ctx, store, item);
        return json;
    }
}
