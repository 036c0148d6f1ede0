// Stand-in for the customer's WordPress site (Jetty plug-in): the WordPress post-type routes (list, detail, create, update, delete) shared by posts, talking points, templates, notes and inquiries.
using System.Text.Json.Nodes;

namespace JettyServer;

/// <summary>What differs between the post types: names, term fields, hierarchy and the JSON shape.</summary>
public sealed class PostTypeDef
{
    /// <summary>The post type, written as "type" and used to tell the rows apart.</summary>
    public required string Type { get; init; }
    /// <summary>The route under its namespace, e.g. "wp/v2/posts" (for links and Location headers).</summary>
    public required string Route { get; init; }
    /// <summary>The key of the seed file's list.</summary>
    public required string SeedKey { get; init; }
    /// <summary>JSON field (and query parameter) -> taxonomy.</summary>
    public Dictionary<string, string> TermFields { get; init; } = [];
    /// <summary>Extra query parameters that filter by a term field, e.g. category -> talking_points_category.</summary>
    public Dictionary<string, string> QueryAliases { get; init; } = [];
    public bool Hierarchical { get; init; }
    public bool DefaultCategory { get; init; }
    public required Func<HttpContext, JettyStore, PostItem, bool, JsonObject> ToJson { get; init; }
    public Action<HttpContext?, JettyStore, PostItem, JsonObject>? ApplyExtra { get; init; }
}

public static class PostTypes
{
    private static readonly HashSet<string> _statuses = ["publish", "future", "draft", "pending", "private"];

    public static PostTypeDef[] All =>
        [PostRoutes.Definition, TalkingPointRoutes.Definition, TemplateRoutes.Definition, NoteRoutes.Definition, InquiryRoutes.Definition, PlansAndGuidesRoutes.Definition];

    // ==== Routes

    /// <summary>GET and POST (create) on the collection, GET, POST (update) and DELETE on {id}.</summary>
    public static void Map(RouteGroupBuilder group, string path, PostTypeDef def, bool delete = true)
    {
        group.MapGet(path, (HttpContext ctx, JettyStore store) => List(ctx, store, def));
        group.MapPost(path, async (HttpContext ctx, JettyStore store) => Create(ctx, store, def, await Rest.ReadParams(ctx.Request)));
        group.MapGet($"{path}/{{id:int}}", (int id, HttpContext ctx, JettyStore store) => Get(ctx, store, def, id));
        group.MapPost($"{path}/{{id:int}}", async (int id, HttpContext ctx, JettyStore store) =>
            Update(ctx, store, def, id, await Rest.ReadParams(ctx.Request)));
        if (delete)
        {
            group.MapDelete($"{path}/{{id:int}}", (int id, HttpContext ctx, JettyStore store) => Delete(ctx, store, def, id));
        }
    }

    public static IResult List(HttpContext ctx, JettyStore store, PostTypeDef def)
    {
        var statuses = Rest.QueryList(ctx, "status") ?? ["publish"];
        foreach (string status in statuses)
        {
            if (status != "any" && status != "trash" && !_statuses.Contains(status))
            {
                throw RestException.InvalidParam("status", $"status[{statuses.IndexOf(status)}] is not one of publish, future, draft, pending, private, trash and any.");
            }
        }

        string? search = Rest.Query(ctx, "search");
        var include = Rest.QueryIds(ctx, "include");
        var exclude = Rest.QueryIds(ctx, "exclude");
        var authors = Rest.QueryIds(ctx, "author");
        var parents = def.Hierarchical ? Rest.QueryIds(ctx, "parent") : null;
        var parentExclude = def.Hierarchical ? Rest.QueryIds(ctx, "parent_exclude") : null;
        var slugs = Rest.QueryList(ctx, "slug");
        var termFilters = def.TermFields.Select(f => (Taxonomy: f.Value, Ids: Rest.QueryIds(ctx, f.Key)))
            .Concat(def.QueryAliases.Select(a => (Taxonomy: def.TermFields[a.Value], Ids: Rest.QueryIds(ctx, a.Key))))
            .Where(f => f.Ids != null)
            .ToList();
        bool descending = Rest.Descending(ctx, true);
        string orderBy = Rest.Query(ctx, "orderby") ?? (search != null ? "relevance" : "date");

        lock (store.Sync)
        {
            var items = store.Posts.Where(p => p.Type == def.Type
                                               && (statuses.Contains(p.Status) || (statuses.Contains("any") && p.Status != "trash"))
                                               && Rest.MatchesSearch(search, p.Title, p.Content, p.Excerpt)
                                               && (include == null || include.Contains(p.Id))
                                               && (exclude == null || !exclude.Contains(p.Id))
                                               && (authors == null || authors.Contains(p.Author))
                                               && (parents == null || parents.Contains(p.Parent))
                                               && (parentExclude == null || !parentExclude.Contains(p.Parent))
                                               && (slugs == null || slugs.Contains(p.Slug))
                                               && termFilters.All(f => p.TermIds(f.Taxonomy).Intersect(f.Ids!).Any()));
            items = orderBy switch
            {
                "date" => Rest.OrderBy(items, p => p.Date, descending).ThenBy(p => p.Id),
                "modified" => Rest.OrderBy(items, p => p.Modified, descending),
                "id" => Rest.OrderBy(items, p => p.Id, descending),
                "title" => Rest.OrderBy(items, p => p.Title, descending),
                "slug" => Rest.OrderBy(items, p => p.Slug, descending),
                "author" => Rest.OrderBy(items, p => p.Author, descending),
                "parent" => Rest.OrderBy(items, p => p.Parent, descending),
                "menu_order" => Rest.OrderBy(items, p => p.MenuOrder, descending).ThenBy(p => p.Title),
                "include" when include != null => items.OrderBy(p => include.IndexOf(p.Id)),
                "relevance" when search != null => items
                    .OrderByDescending(p => p.Title.Contains(search, StringComparison.OrdinalIgnoreCase))
                    .ThenByDescending(p => Rest.MatchesSearch(search, p.Title))
                    .ThenByDescending(p => p.Date),
                _ => throw RestException.InvalidParam("orderby",
                    "orderby is not one of author, date, id, include, modified, parent, relevance, slug, title and menu_order."),
            };
            bool edit = Rest.IsEditContext(ctx);
            return Rest.Paged(ctx, items.ToList(), p => def.ToJson(ctx, store, p, edit), postType: true);
        }
    }

    public static IResult Get(HttpContext ctx, JettyStore store, PostTypeDef def, int id)
    {
        lock (store.Sync)
        {
            return Rest.Json(def.ToJson(ctx, store, Find(store, def, id), Rest.IsEditContext(ctx)));
        }
    }

    public static IResult Create(HttpContext ctx, JettyStore store, PostTypeDef def, JsonObject body)
    {
        if (Rest.Int(body, "id") is int id && id != 0)
        {
            throw new RestException(400, "rest_post_exists", "Cannot create existing post.");
        }

        lock (store.Sync)
        {
            var item = new PostItem { Id = 0, Type = def.Type, Author = Rest.CurrentUser(ctx).Id };
            item.Date = Rest.Date(body, "date") ?? DateTime.UtcNow;
            item.Modified = DateTime.UtcNow;
            Apply(def, item, body, store, ctx);
            item.Id = store.NewPostId();
            store.AddPost(item);
            ctx.Response.Headers.Location = $"{Rest.SiteUrl(ctx)}/wp-json/{def.Route}/{item.Id}";
            return Rest.Json(def.ToJson(ctx, store, item, true), 201);
        }
    }

    public static IResult Update(HttpContext ctx, JettyStore store, PostTypeDef def, int id, JsonObject body)
    {
        lock (store.Sync)
        {
            var original = Find(store, def, id);
            var item = original.Clone();
            item.Date = Rest.Date(body, "date") ?? item.Date;
            Apply(def, item, body, store, ctx);
            item.Modified = DateTime.UtcNow;
            JettyStore.Replace(store.Posts, original, item);
            return Rest.Json(def.ToJson(ctx, store, item, true));
        }
    }

    public static IResult Delete(HttpContext ctx, JettyStore store, PostTypeDef def, int id)
    {
        lock (store.Sync)
        {
            var item = Find(store, def, id);
            if (!Rest.QueryBool(ctx, "force"))
            {
                if (item.Status == "trash")
                {
                    throw new RestException(410, "rest_already_trashed", "The post has already been deleted.");
                }
                item.Status = "trash";
                item.Modified = DateTime.UtcNow;
                return Rest.Json(def.ToJson(ctx, store, item, true));
            }

            var previous = def.ToJson(ctx, store, item, true);
            store.Posts.Remove(item);
            foreach (var child in store.Posts.Where(p => p.Type == def.Type && p.Parent == item.Id))
            {
                child.Parent = item.Parent;
            }
            return Rest.Json(new JsonObject { ["deleted"] = true, ["previous"] = previous });
        }
    }

    private static PostItem Find(JettyStore store, PostTypeDef def, int id) =>
        store.FindPost(def.Type, id) ?? throw new RestException(404, "rest_post_invalid_id", "Invalid post ID.");

    // ==== Input (request bodies and seed entries)

    /// <summary>Applies the members that are given (present and not null); the rest stay as they are.</summary>
    public static void Apply(PostTypeDef def, PostItem item, JsonObject body, JettyStore store, HttpContext? ctx = null)
    {
        item.Title = Rest.Str(body, "title") ?? item.Title;
        item.Content = Rest.Str(body, "content") ?? item.Content;
        item.Excerpt = Rest.Str(body, "excerpt") ?? item.Excerpt;
        item.MenuOrder = Rest.Int(body, "menu_order") ?? item.MenuOrder;

        string? status = Rest.Str(body, "status");
        if (status != null)
        {
            if (!_statuses.Contains(status))
            {
                throw RestException.InvalidParam("status", "status is not one of publish, future, draft, pending and private.");
            }
            item.Status = status;
        }

        if (Rest.Int(body, "author") is int author && author != 0)
        {
            item.Author = store.FindUser(author)?.Id ?? throw new RestException(400, "rest_invalid_author", "Invalid author ID.");
        }

        if (def.Hierarchical && Rest.Int(body, "parent") is int parent)
        {
            if (parent != 0 && (parent == item.Id || store.FindPost(def.Type, parent) == null))
            {
                throw new RestException(400, "rest_post_invalid_id", "Invalid post parent ID.");
            }
            item.Parent = parent;
        }

        foreach (var (field, taxonomy) in def.TermFields)
        {
            if (Rest.Ids(body, field) is { } ids)
            {
                // Unknown term ids are skipped, as wp_set_object_terms does.
                item.Terms[taxonomy] = ids.Distinct().Where(i => store.FindTerm(taxonomy, i) != null).ToList();
            }
        }
        if (def.DefaultCategory && item.TermIds("category").Count == 0
            && store.Terms.FirstOrDefault(t => t.Taxonomy == "category" && t.Slug == "uncategorized") is { } uncategorized)
        {
            item.TermIds("category").Add(uncategorized.Id);
        }

        def.ApplyExtra?.Invoke(ctx, store, item, body);

        string? slug = Rest.Str(body, "slug");
        if (!string.IsNullOrWhiteSpace(slug))
        {
            item.Slug = UniqueSlug(store, item, Rest.Slugify(slug));
        }
        else if (item.Slug.Length == 0 && item.Status == "publish" && item.Title.Length > 0)
        {
            item.Slug = UniqueSlug(store, item, Rest.Slugify(Rest.StripTags(item.Title)));
        }
    }

    private static string UniqueSlug(JettyStore store, PostItem item, string slug)
    {
        string candidate = slug;
        // Slugs must be unique across the whole post type, even for hierarchical types. For those
        // types, WordPress only compares items under the same parent.
        for (int n = 2; store.Posts.Any(p => p.Id != item.Id && p.Type == item.Type && p.Slug == candidate); n++)
        {
            candidate = $"{slug}-{n}";
        }
        return candidate;
    }

    /// <summary>Followers may come as ids or as user objects; unknown users are dropped.</summary>
    public static void ApplyFollowers(JettyStore store, PostItem item, JsonObject body)
    {
        if (Rest.Ids(body, "followers") is { } followers)
        {
            item.Followers = followers.Distinct().Where(i => store.FindUser(i) != null).ToList();
        }
    }

    // ==== Output

    /// <summary>The WordPress post fields every post type shares; context=edit adds the raw texts.</summary>
    public static JsonObject BaseJson(HttpContext ctx, PostItem item, bool edit, bool excerpt = true)
    {
        string site = Rest.SiteUrl(ctx);
        var json = new JsonObject
        {
            ["id"] = item.Id,
            ["date"] = Rest.Date(item.Date),
            ["date_gmt"] = Rest.Date(item.Date),
            ["guid"] = Rendered($"{site}/?p={item.Id}", null, edit),
            ["modified"] = Rest.Date(item.Modified),
            ["modified_gmt"] = Rest.Date(item.Modified),
            ["slug"] = item.Slug,
            ["status"] = item.Status,
            ["type"] = item.Type,
            ["link"] = item.Status == "publish" && item.Slug.Length > 0 ? $"{site}/{item.Type}/{item.Slug}/" : $"{site}/?p={item.Id}",
            ["title"] = Rendered(item.Title, null, edit),
            ["content"] = Rendered(item.Content, Rest.Autop(item.Content), edit, blockVersion: true),
        };
        if (excerpt)
        {
            json["excerpt"] = Rendered(item.Excerpt, Rest.Autop(item.Excerpt), edit, isProtected: true);
        }
        json["author"] = item.Author;
        return json;
    }

    private static JsonObject Rendered(string raw, string? rendered, bool edit, bool blockVersion = false, bool isProtected = false)
    {
        var json = new JsonObject();
        if (edit)
        {
            json["raw"] = raw;
        }
        // The title's rendered text is its raw text, with no display filters applied, whereas
        // WordPress runs titles and content through its display filters.
        json["rendered"] = rendered ?? raw;
        if (blockVersion || isProtected)
        {
            // protected is always false in this stub, whereas WordPress sets it from whether the
            // post has a password.
            json["protected"] = false;
        }
        if (blockVersion && edit)
        {
            // block_version is fixed at 0 here, whereas WordPress gives 1 when the content holds
            // blocks.
            json["block_version"] = 0;
        }
        return json;
    }

    public static JsonArray Followers(HttpContext ctx, JettyStore store, PostItem item) =>
        new(item.Followers.Select(store.FindUser).OfType<User>().Select(u => (JsonNode)UserRoutes.Json(ctx, store, u, true)).ToArray());
}
