// Stand-in for the customer's WordPress site (Jetty plug-in): WordPress taxonomy term routes (list, detail, create) shared by the areas.
using System.Text.Json.Nodes;

namespace JettyServer;

public static class Taxonomies
{
    /// <summary>REST base -> taxonomy name. The seed file uses the REST bases as keys.</summary>
    public static readonly Dictionary<string, string> ByRoute = new()
    {
        ["categories"] = "category",
        ["tags"] = "post_tag",
        ["talking_points_category"] = "talking_points_category",
        ["inquiry_category"] = "inquiry_category",
        ["user_tags"] = "user_tags",
        ["subscriptions"] = "subscriptions",
        ["groups"] = "groups",
    };

    private static readonly HashSet<string> _hierarchical = ["category", "talking_points_category", "inquiry_category"];

    public static bool IsHierarchical(string taxonomy) => _hierarchical.Contains(taxonomy);

    public static void MapList(RouteGroupBuilder wp, string route) =>
        wp.MapGet($"/{route}", (HttpContext ctx, JettyStore store) => List(ctx, store, ByRoute[route]));

    public static void MapDetail(RouteGroupBuilder wp, string route) =>
        wp.MapGet($"/{route}/{{id:int}}", (int id, HttpContext ctx, JettyStore store) => Get(ctx, store, ByRoute[route], id));

    public static void MapCreate(RouteGroupBuilder wp, string route) =>
        wp.MapPost($"/{route}", async (HttpContext ctx, JettyStore store) =>
            Create(ctx, store, ByRoute[route], await Rest.ReadParams(ctx.Request)));

    public static void Apply(Term term, JsonObject o)
    {
        term.Name = Rest.Str(o, "name")?.Trim() ?? term.Name;
        term.Description = Rest.Str(o, "description") ?? term.Description;
        term.Parent = IsHierarchical(term.Taxonomy) ? Rest.Int(o, "parent") ?? term.Parent : 0;
        string? slug = Rest.Str(o, "slug");
        term.Slug = string.IsNullOrWhiteSpace(slug) ? (term.Slug.Length > 0 ? term.Slug : Rest.Slugify(term.Name)) : Rest.Slugify(slug);
    }

    public static JsonObject Json(HttpContext ctx, JettyStore store, Term term)
    {
        var json = new JsonObject
        {
            ["id"] = term.Id,
            ["count"] = store.TermCount(term),
            ["description"] = term.Description,
            ["link"] = $"{Rest.SiteUrl(ctx)}/{term.Taxonomy switch { "post_tag" => "tag", _ => term.Taxonomy }}/{term.Slug}/",
            ["name"] = term.Name,
            ["slug"] = term.Slug,
            ["taxonomy"] = term.Taxonomy,
        };
        if (IsHierarchical(term.Taxonomy))
        {
            json["parent"] = term.Parent;
        }
        json["meta"] = new JsonArray();
        return json;
    }

    private static IResult List(HttpContext ctx, JettyStore store, string taxonomy)
    {
        string? search = Rest.Query(ctx, "search");
        var include = Rest.QueryIds(ctx, "include");
        var exclude = Rest.QueryIds(ctx, "exclude");
        var slugs = Rest.QueryList(ctx, "slug");
        string? parentRaw = Rest.Query(ctx, "parent");
        int? parent = parentRaw == null ? null : Rest.QueryInt(ctx, "parent", 0);
        bool hideEmpty = Rest.QueryBool(ctx, "hide_empty");
        bool descending = Rest.Descending(ctx, false);
        string orderBy = Rest.Query(ctx, "orderby") ?? "name";

        lock (store.Sync)
        {
            var terms = store.Terms.Where(t => t.Taxonomy == taxonomy
                                               && (search == null || t.Name.Contains(search, StringComparison.OrdinalIgnoreCase)
                                                                  || t.Slug.Contains(search, StringComparison.OrdinalIgnoreCase))
                                               && (include == null || include.Contains(t.Id))
                                               && (exclude == null || !exclude.Contains(t.Id))
                                               && (slugs == null || slugs.Contains(t.Slug))
                                               && (parent == null || t.Parent == parent)
                                               && (!hideEmpty || store.TermCount(t) > 0));
            terms = orderBy switch
            {
                "name" => Rest.OrderBy(terms, t => t.Name, descending),
                "id" => Rest.OrderBy(terms, t => t.Id, descending),
                "slug" => Rest.OrderBy(terms, t => t.Slug, descending),
                "count" => Rest.OrderBy(terms, store.TermCount, descending),
                "description" => Rest.OrderBy(terms, t => t.Description, descending),
                "include" when include != null => terms.OrderBy(t => include.IndexOf(t.Id)),
                _ => throw RestException.InvalidParam("orderby", "orderby is not one of id, include, name, slug, description and count."),
            };
            return Rest.Paged(ctx, terms.ToList(), t => Json(ctx, store, t));
        }
    }

    private static IResult Get(HttpContext ctx, JettyStore store, string taxonomy, int id)
    {
        lock (store.Sync)
        {
            var term = store.FindTerm(taxonomy, id) ?? throw new RestException(404, "rest_term_invalid", "Term does not exist.");
            return Rest.Json(Json(ctx, store, term));
        }
    }

    private static IResult Create(HttpContext ctx, JettyStore store, string taxonomy, JsonObject body)
    {
        if (string.IsNullOrWhiteSpace(Rest.Str(body, "name")))
        {
            throw RestException.MissingParam("name");
        }

        lock (store.Sync)
        {
            var term = new Term { Taxonomy = taxonomy };
            Apply(term, body);
            if (term.Parent != 0 && store.FindTerm(taxonomy, term.Parent) == null)
            {
                throw new RestException(400, "rest_term_invalid", "Parent term does not exist.");
            }

            var sameName = store.Terms.FirstOrDefault(t => t.Taxonomy == taxonomy && t.Parent == term.Parent
                                                           && string.Equals(t.Name, term.Name, StringComparison.OrdinalIgnoreCase));
            if (sameName != null)
            {
                throw new RestException(400, "term_exists", "A term with the name provided already exists in this taxonomy.",
                    new JsonObject { ["term_id"] = sameName.Id },
                    new JsonObject { ["additional_data"] = new JsonArray(sameName.Id) });
            }

            bool slugGiven = !string.IsNullOrWhiteSpace(Rest.Str(body, "slug"));
            if (store.Terms.Any(t => t.Taxonomy == taxonomy && t.Slug == term.Slug))
            {
                if (slugGiven)
                {
                    throw new RestException(400, "duplicate_term_slug", $"The slug “{term.Slug}” is already in use by another term.");
                }
                string baseSlug = term.Slug;
                // Clashing slugs go straight to -2, -3 and so on. WordPress's wp_unique_term_slug
                // first tries adding the parent term's slug for a child term in a hierarchical
                // taxonomy.
                for (int n = 2; store.Terms.Any(t => t.Taxonomy == taxonomy && t.Slug == term.Slug); n++)
                {
                    term.Slug = $"{baseSlug}-{n}";
                }
            }

            term.Id = store.NewTermId();
            store.AddTerm(term);
            ctx.Response.Headers.Location = $"{Rest.SiteUrl(ctx)}/wp-json/wp/v2/{ByRoute.First(r => r.Value == taxonomy).Key}/{term.Id}";
            return Rest.Json(Json(ctx, store, term), 201);
        }
    }
}
