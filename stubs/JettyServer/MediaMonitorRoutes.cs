// Stand-in for the customer's WordPress site (Jetty plug-in): the Jetty media-monitor settings, and the Notified listen API (mentions) that the news feed reads.
using System.Globalization;
using System.Text.Json.Nodes;

namespace JettyServer;

public static class MediaMonitorRoutes
{
    /// <summary>The app's NewsfeedMediaType numbering: the request's mediaTypes are indexes into this list.</summary>
    private static readonly string[] _mediaTypes =
    [
        "Unknown", "Twitter", "Instagram", "Facebook", "Blogs", "YouTube", "Articles", "Forum",
        "Undefined01", "Undefined02", "Undefined03", "Undefined04", "Undefined05", "Undefined06", "TikTok", "Undefined08",
    ];

    public static void Map(RouteGroupBuilder jetty, WebApplication app)
    {
        jetty.MapGet("/media-monitor/settings", (JettyStore store) =>
        {
            lock (store.Sync)
            {
                return store.MediaMonitorSettings is { } settings
                    ? Rest.Json(settings.DeepClone())
                    : throw new RestException(404, "jetty_media_monitor_disabled", "Media monitoring is not enabled for this site.");
            }
        });

        // Not WordPress: served at /api/listen/mentions/ with or without the path base; needs the configured Notified token
        // in its header (none is configured by default: the app's token is empty), not the site's token.
        app.MapPost("/api/listen/mentions", async (HttpContext ctx, JettyStore store) =>
        {
            if (ctx.Request.Headers[store.NotifiedTokenHeader].ToString() != store.NotifiedToken)
            {
                return NotifiedError(401, $"Missing or invalid {store.NotifiedTokenHeader} header.");
            }

            JsonObject body;
            try
            {
                body = await Rest.ReadParams(ctx.Request);
            }
            catch (RestException)
            {
                return NotifiedError(400, "The request body is not valid JSON.");
            }

            int page = Rest.Int(body, "page") ?? 1;
            int pageSize = Rest.Int(body, "pageSize") ?? 10;
            var profiles = Rest.Ids(body, "searchProfileIds");
            var mediaTypes = Rest.Ids(body, "mediaTypes");
            var from = Rest.Date(body, "from");
            var to = Rest.Date(body, "to");
            if (page < 1 || pageSize < 1 || pageSize > 100)
            {
                return NotifiedError(400, "page must be 1 or more and pageSize between 1 and 100.");
            }
            if (profiles == null || profiles.Count == 0)
            {
                return NotifiedError(400, "searchProfileIds is required.");
            }

            var typeNames = mediaTypes?.Where(i => i >= 0 && i < _mediaTypes.Length).Select(i => _mediaTypes[i]).ToHashSet(StringComparer.OrdinalIgnoreCase);
            lock (store.Sync)
            {
                var mentions = store.Mentions
                    .Select(m => (Mention: m, Published: Published(m)))
                    .Where(m => profiles.Contains(Rest.Int(m.Mention, "searchProfileId") ?? 0)
                                && (typeNames == null || typeNames.Contains(Rest.Str(m.Mention, "mediaType") ?? ""))
                                && (from == null || m.Published >= from)
                                && (to == null || m.Published <= to))
                    .OrderByDescending(m => m.Published)
                    .Skip((page - 1) * pageSize)
                    .Take(pageSize)
                    .Select(m => (JsonNode)Mention(m.Mention, m.Published))
                    .ToArray();
                return Rest.Json(new JsonArray(mentions));
            }
        });
    }

    private static IResult NotifiedError(int status, string message) =>
        Rest.Json(new JsonObject { ["code"] = status == 401 ? "unauthorized" : "bad_request", ["message"] = message, ["data"] = new JsonObject { ["status"] = status } }, status);

    private static DateTime Published(JsonObject mention) => Rest.Date(mention, "published") ?? DateTime.UnixEpoch;

    /// <summary>The stored mention, with the dates the app needs as non-null values.</summary>
    private static JsonObject Mention(JsonObject stored, DateTime published)
    {
        var json = (JsonObject)stored.DeepClone();
        json["published"] = published.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        json["entered"] = (Rest.Date(stored, "entered") ?? published).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        json["exposeExtraData"] ??= false;
        return json;
    }
}
