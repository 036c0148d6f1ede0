// Stand-in for the customer's WordPress site (Jetty plug-in): Jetty inquiries (owner, contact, status, source, activities and responses) and the inquiry_category taxonomy.
using System.Text.Json.Nodes;

namespace JettyServer;

public static class InquiryRoutes
{
    private static readonly (string Value, string Label)[] _statuses =
        [("Open", "Open"), ("Urgent", "Urgent"), ("Hold", "On Hold"), ("Responded", "Responded"), ("Closed", "Closed")];

    private static readonly (string Value, string Label)[] _sources =
        [("Email", "Email"), ("Phone", "Phone"), ("Website", "Website"), ("Social Media", "Social Media"), ("In Person", "In Person"), ("Other", "Other")];

    private static readonly Dictionary<string, string> _activityNames = new()
    {
        ["comment"] = "Comment",
        ["logged-response"] = "Log Response",
        ["response"] = "Send Response",
        ["email-and-close"] = "Send Response & Close",
        ["response_from_contact"] = "Response From Contact",
        ["status_changed"] = "Status Changed",
    };

    public static readonly PostTypeDef Definition = new()
    {
        Type = "inquiries",
        Route = "jetty/vbeta1/inquiries",
        SeedKey = "inquiries",
        TermFields = new() { ["tags"] = "post_tag", ["categories"] = "inquiry_category" },
        QueryAliases = new() { ["inquiry_category"] = "categories" },
        ToJson = Json,
        ApplyExtra = ApplyExtra,
    };

    public static void Map(RouteGroupBuilder wp, RouteGroupBuilder jetty)
    {
        // The app creates with POST /inquiries/ (trailing slash): routing matches it too.
        PostTypes.Map(jetty, "/inquiries", Definition, delete: false);
        jetty.MapPost("/inquiries/responses", async (HttpContext ctx, JettyStore store) =>
            AddResponse(ctx, store, await Rest.ReadParams(ctx.Request)));
        Taxonomies.MapList(wp, "inquiry_category");
    }

    // ==== Responses: POST /inquiries/responses?post_id=ID&type=TYPE&content=TEXT

    private static IResult AddResponse(HttpContext ctx, JettyStore store, JsonObject p)
    {
        int postId = Rest.Int(p, "post_id") ?? throw RestException.MissingParam("post_id");
        string typeRaw = Rest.Str(p, "type") ?? throw RestException.MissingParam("type");
        string content = Rest.Str(p, "content") ?? throw RestException.MissingParam("content");
        string type = ActivityType(typeRaw) ?? throw RestException.InvalidParam("type",
            "type is not one of Comment, Log Response, Send Response and Send Response & Close.");

        lock (store.Sync)
        {
            var inquiry = store.FindPost(Definition.Type, postId) ?? throw new RestException(404, "rest_post_invalid_id", "Invalid post ID.");
            var user = Rest.CurrentUser(ctx);
            var activity = AddActivity(store, inquiry, user, type, typeRaw, content, "");

            // Responding marks the inquiry responded; "send & close" closes it.
            string? newStatus = type switch
            {
                "email-and-close" => "Closed",
                "response" or "logged-response" when inquiry.InquiryStatus != "Closed" => "Responded",
                _ => null,
            };
            if (newStatus != null && newStatus != inquiry.InquiryStatus)
            {
                ChangeStatus(store, inquiry, user, newStatus);
            }
            inquiry.Modified = DateTime.UtcNow;
            return Rest.Json(activity.DeepClone(), 201);
        }
    }

    private static string? ActivityType(string raw)
    {
        string letters = new(raw.ToLowerInvariant().Where(char.IsLetter).ToArray());
        return letters switch
        {
            "comment" => "comment",
            _ when letters.Contains("close") => "email-and-close",
            _ when letters.StartsWith("log") => "logged-response",
            _ when letters.Contains("response") || letters == "email" => "response",
            _ => null,
        };
    }

    private static void ChangeStatus(JettyStore store, PostItem inquiry, User? user, string newStatus)
    {
        string details = $"from {Label(_statuses, inquiry.InquiryStatus)} to {Label(_statuses, newStatus)}";
        inquiry.InquiryStatus = newStatus;
        AddActivity(store, inquiry, user, "status_changed", null, "", details);
    }

    private static JsonObject AddActivity(JettyStore store, PostItem inquiry, User? user, string type, string? name, string content,
        string details, DateTime? date = null)
    {
        var activity = ActivityJson(store.NewActivityId(), inquiry, user, type, name, content, details, date ?? DateTime.UtcNow);
        inquiry.Activities.Add(activity);
        return activity;
    }

    /// <summary>A seed activity: {type, content, details, user (id), date, name}.</summary>
    public static JsonObject SeedActivity(JettyStore store, PostItem inquiry, JsonObject a)
    {
        string type = Rest.Str(a, "type") ?? "comment";
        var user = Rest.Int(a, "user") is int userId ? store.FindUser(userId) : store.FindUser(inquiry.Author);
        return ActivityJson(store.NewActivityId(), inquiry, user, type, Rest.Str(a, "name"), Rest.Str(a, "content") ?? "",
            Rest.Str(a, "details") ?? "", Rest.Date(a, "date") ?? inquiry.Date);
    }

    private static JsonObject ActivityJson(int id, PostItem inquiry, User? user, string type, string? name, string content,
        string details, DateTime date)
    {
        string group = type switch { "comment" => "comment", "status_changed" => "activity", _ => "response" };
        JsonObject? person = user == null ? null : new JsonObject { ["name"] = user.Name };
        return new JsonObject
        {
            ["type"] = group,
            ["item"] = new JsonObject
            {
                ["item_type"] = group,
                ["item_subtype"] = type,
                ["item_id"] = id,
                ["post_id"] = inquiry.Id,
                ["id"] = id,
                ["type"] = type,
                ["name"] = name ?? _activityNames.GetValueOrDefault(type, type),
                ["author_id"] = user?.Id ?? 0,
                ["pseudonym_id"] = 0,
                ["user_id"] = user?.Id ?? 0,
                ["content"] = content,
                ["date"] = Rest.Date(date),
                ["date_gmt"] = Rest.Date(date),
                ["details"] = details,
                ["author"] = person,
                ["pseudonym"] = null,
                ["user"] = person?.DeepClone(),
            },
        };
    }

    // ==== Input: InquiryPostModel {owner:int, contact:int, inquiry_status:"Open", inquiry_source:"Email", followers:[int], ...}

    private static void ApplyExtra(HttpContext? ctx, JettyStore store, PostItem item, JsonObject body)
    {
        item.Owner = UserId(store, body, "owner") ?? item.Owner;
        item.Contact = UserId(store, body, "contact") ?? item.Contact;
        item.InquiryDateTime = Rest.Date(body, "inquiry_date_time") ?? item.InquiryDateTime;
        item.OtherSource = Rest.Str(body, "other_source") ?? item.OtherSource;
        PostTypes.ApplyFollowers(store, item, body);

        if (Option(body, "inquiry_source", _sources) is { } source)
        {
            item.InquirySource = source;
        }
        if (Option(body, "inquiry_status", _statuses) is { } status && status != item.InquiryStatus)
        {
            if (ctx != null && item.Id != 0)
            {
                ChangeStatus(store, item, Rest.CurrentUser(ctx), status);
            }
            else
            {
                item.InquiryStatus = status;
            }
        }
        // activities are the site's record: they are added through /inquiries/responses, not by sending them back.
    }

    private static int? UserId(JettyStore store, JsonObject body, string key)
    {
        int? id = Rest.Int(body, key);
        if (id is int userId && userId != 0 && store.FindUser(userId) == null)
        {
            throw RestException.InvalidParam(key, $"{key} is not a user.");
        }
        return id;
    }

    /// <summary>A value of the option list, given as "Open" or {value:"Open", label:...}; matched case-insensitively.</summary>
    private static string? Option(JsonObject body, string key, (string Value, string Label)[] options)
    {
        string? raw = body[key] is JsonObject pair ? Rest.Str(pair, "value") : Rest.Str(body, key);
        if (string.IsNullOrEmpty(raw))
        {
            return null;
        }
        var match = options.FirstOrDefault(o => o.Value.Equals(raw, StringComparison.OrdinalIgnoreCase)
                                                || o.Label.Equals(raw, StringComparison.OrdinalIgnoreCase));
        return match.Value ?? throw RestException.InvalidParam(key,
            $"{key} is not one of {string.Join(", ", options.Select(o => o.Value))}.");
    }

    private static string Label((string Value, string Label)[] options, string value) =>
        options.FirstOrDefault(o => o.Value == value).Label ?? value;

    // ==== Output: flat strings, users expanded

    private static JsonObject Json(HttpContext ctx, JettyStore store, PostItem item, bool edit)
    {
        var author = store.FindUser(item.Author);
        var owner = store.FindUser(item.Owner);
        var contact = store.FindUser(item.Contact);
        // The date and date_gmt pair, and the modified and modified_gmt pair, each carry the same
        // value here. WordPress gives date and modified in the site's time zone, so its pairs
        // match only when the site is set to UTC.
        return new JsonObject
        {
            ["id"] = item.Id,
            ["date"] = Rest.Date(item.Date),
            ["date_gmt"] = Rest.Date(item.Date),
            ["modified"] = Rest.Date(item.Modified),
            ["modified_gmt"] = Rest.Date(item.Modified),
            ["status"] = item.Status,
            ["link"] = $"{Rest.SiteUrl(ctx)}/?p={item.Id}",
            ["title"] = item.Title,
            ["content"] = item.Content,
            ["author"] = item.Author,
            ["AuthorName"] = author?.Name ?? "",
            ["tags"] = Rest.IntArray(item.TermIds("post_tag")),
            ["categories"] = Rest.IntArray(item.TermIds("inquiry_category")),
            ["owner"] = owner == null ? null : UserRoutes.Json(ctx, store, owner, true),
            ["contact"] = contact == null ? null : UserRoutes.Json(ctx, store, contact, true),
            ["inquiry_date_time"] = item.InquiryDateTime is DateTime when ? Rest.Date(when) : null,
            ["inquiry_status"] = Pair(_statuses, item.InquiryStatus),
            ["inquiry_source"] = Pair(_sources, item.InquirySource),
            ["other_source"] = item.OtherSource,
            ["followers"] = PostTypes.Followers(ctx, store, item),
            ["activities"] = new JsonArray(item.Activities.Select(a => a.DeepClone()).ToArray()),
            ["inquiry_utc_offset"] = "+0:00",
        };
    }

    private static JsonObject Pair((string Value, string Label)[] options, string value) =>
        new() { ["value"] = value, ["label"] = Label(options, value) };
}
