// Stand-in for the customer's WordPress site (Jetty plug-in): WordPress posts (with the Jetty approval fields), tags, categories, statuses and the Jetty external approvers.
using System.Text.Json.Nodes;

namespace JettyServer;

public static class PostRoutes
{
    public static readonly PostTypeDef Definition = new()
    {
        Type = "post",
        Route = "wp/v2/posts",
        SeedKey = "posts",
        TermFields = new() { ["categories"] = "category", ["tags"] = "post_tag" },
        DefaultCategory = true,
        ToJson = Json,
        ApplyExtra = ApplyExtra,
    };

    public static void Map(RouteGroupBuilder wp, RouteGroupBuilder jetty)
    {
        PostTypes.Map(wp, "/posts", Definition);

        Taxonomies.MapList(wp, "tags");
        Taxonomies.MapDetail(wp, "tags");
        Taxonomies.MapCreate(wp, "tags");
        Taxonomies.MapList(wp, "categories");

        wp.MapGet("/statuses", (HttpContext ctx, JettyStore store) =>
        {
            lock (store.Sync)
            {
                // context=edit shows every status the seed defines; the view context only the public ones.
                var statuses = new JsonObject();
                foreach (var (slug, status) in store.Statuses)
                {
                    if (Rest.IsEditContext(ctx) || status?["public"]?.GetValue<bool>() == true)
                    {
                        statuses[slug] = status?.DeepClone();
                    }
                }
                return Rest.Json(statuses);
            }
        });

        jetty.MapGet("/approvals/external-approvers", (JettyStore store) =>
        {
            lock (store.Sync)
            {
                return Rest.Json(new JsonArray(store.Approvers.Select(a => (JsonNode)ApproverJson(a)).ToArray()));
            }
        });
    }

    private static JsonObject ApproverJson(Approver a) => new() { ["id"] = a.Id, ["name"] = a.Name, ["archived"] = a.Archived };

    private static void ApplyExtra(HttpContext? ctx, JettyStore store, PostItem item, JsonObject body)
    {
        item.Sticky = Rest.Bool(body, "sticky") ?? item.Sticky;
        item.FeaturedMedia = Rest.Int(body, "featured_media") ?? item.FeaturedMedia;
        item.CommentStatus = OpenClosed(body, "comment_status") ?? item.CommentStatus;
        item.PingStatus = OpenClosed(body, "ping_status") ?? item.PingStatus;
        // WordPress rejects a format that is not one of its post format slugs. This stub stores
        // any non-empty string and keeps the old format only when the field is missing or empty.
        item.Format = Rest.Str(body, "format") is { Length: > 0 } format ? format : item.Format;
        item.Template = Rest.Str(body, "template") ?? item.Template;
        item.Folders = Rest.Strings(body, "post_folder") ?? item.Folders;
        PostTypes.ApplyFollowers(store, item, body);

        // [{approver:{id,name,archived}|id, status:bool}]; approvers that do not exist are dropped.
        if (body["external_approvals"] is JsonArray approvals)
        {
            item.ExternalApprovals = approvals.OfType<JsonObject>()
                .Select(a => (Id: Rest.Int(a, "approver") ?? 0, Approved: Rest.Bool(a, "status") ?? false))
                .Where(a => store.FindApprover(a.Id) != null)
                .DistinctBy(a => a.Id)
                .Select(a => (a.Id, a.Approved))
                .ToList();
        }

        // approval_status is the Jetty plug-in's internal approval: set by the site, read-only for the app (seeded only).
        if (ctx == null && body["approval_status"] is JsonObject approval)
        {
            item.ApprovalStatus = (JsonObject)approval.DeepClone();
        }
    }

    private static string? OpenClosed(JsonObject body, string key)
    {
        string? value = Rest.Str(body, key);
        if (value != null && value != "open" && value != "closed")
        {
            throw RestException.InvalidParam(key, $"{key} is not one of open and closed.");
        }
        return value;
    }

    private static JsonObject Json(HttpContext ctx, JettyStore store, PostItem item, bool edit)
    {
        var json = PostTypes.BaseJson(ctx, item, edit);
        json["featured_media"] = item.FeaturedMedia;
        json["comment_status"] = item.CommentStatus;
        json["ping_status"] = item.PingStatus;
        json["sticky"] = item.Sticky;
        json["template"] = item.Template;
        json["format"] = item.Format;
        json["meta"] = new JsonArray();
        json["categories"] = Rest.IntArray(item.TermIds("category"));
        json["tags"] = Rest.IntArray(item.TermIds("post_tag"));
        json["external_approvals"] = new JsonArray(item.ExternalApprovals
            .Select(a => (Approver: store.FindApprover(a.ApproverId), a.Approved))
            .Where(a => a.Approver != null)
            .Select(a => (JsonNode)new JsonObject { ["approver"] = ApproverJson(a.Approver!), ["status"] = a.Approved })
            .ToArray());
        json["approval_status"] = item.ApprovalStatus?.DeepClone();
        json["post_folder"] = Rest.StringArray(item.Folders);
        json["followers"] = PostTypes.Followers(ctx, store, item);
        return json;
    }
}
