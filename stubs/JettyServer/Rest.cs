// Stand-in for the customer's WordPress site (Jetty plug-in): WordPress REST conventions shared by all routes.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace JettyServer;

/// <summary>A WordPress REST error; thrown by handlers, written as {code, message, data:{status, ...}}.</summary>
public sealed class RestException(int status, string code, string message, JsonObject? data = null, JsonObject? topLevel = null)
    : Exception(message)
{
    public int Status { get; } = status;
    public string Code { get; } = code;
    public JsonObject? Details { get; } = data;
    public JsonObject? TopLevel { get; } = topLevel;

    public static RestException InvalidParam(string param, string reason) =>
        new(400, "rest_invalid_param", $"Invalid parameter(s): {param}",
            new JsonObject { ["params"] = new JsonObject { [param] = reason } });

    public static RestException MissingParam(string param) =>
        new(400, "rest_missing_callback_param", $"Missing parameter(s): {param}",
            new JsonObject { ["params"] = new JsonArray(param) });

    public static RestException NoRoute() =>
        new(404, "rest_no_route", "No route was found matching the URL and request method.");
}

public static partial class Rest
{
    public const string UserKey = "jetty.user";

    private static readonly JsonSerializerOptions _jsonOptions = new()
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    // ==== Responses

    public static IResult Json(JsonNode? node, int status = 200) =>
        Results.Text(node?.ToJsonString(_jsonOptions) ?? "null", "application/json; charset=UTF-8", statusCode: status);

    public static JsonObject ErrorBody(RestException e)
    {
        var data = new JsonObject { ["status"] = e.Status };
        if (e.Details != null)
        {
            foreach (var (key, value) in e.Details)
            {
                data[key] = value?.DeepClone();
            }
        }

        var body = new JsonObject { ["code"] = e.Code, ["message"] = e.Message, ["data"] = data };
        if (e.TopLevel != null)
        {
            foreach (var (key, value) in e.TopLevel)
            {
                body[key] = value?.DeepClone();
            }
        }
        return body;
    }

    public static Task WriteError(HttpContext ctx, RestException e)
    {
        ctx.Response.StatusCode = e.Status;
        ctx.Response.ContentType = "application/json; charset=UTF-8";
        return ctx.Response.WriteAsync(ErrorBody(e).ToJsonString(_jsonOptions));
    }

    /// <summary>Pages an already filtered and ordered list the WordPress way (page, per_page, X-WP-Total, X-WP-TotalPages).</summary>
    public static IResult Paged<T>(HttpContext ctx, IReadOnlyList<T> items, Func<T, JsonNode> map, bool postType = false)
    {
        int page = QueryInt(ctx, "page", 1, 1, int.MaxValue);
        int perPage = QueryInt(ctx, "per_page", 10, 1, 100);
        int total = items.Count;
        int pages = (total + perPage - 1) / perPage;

        if (postType && page > pages && total > 0)
        {
            throw new RestException(400, "rest_post_invalid_page_number",
                "The page number requested is larger than the number of pages available.");
        }

        ctx.Response.Headers["X-WP-Total"] = total.ToString(CultureInfo.InvariantCulture);
        ctx.Response.Headers["X-WP-TotalPages"] = pages.ToString(CultureInfo.InvariantCulture);
        var array = new JsonArray(items.Skip((page - 1) * perPage).Take(perPage).Select(map).ToArray<JsonNode?>());
        return Json(array);
    }

    public static string SiteUrl(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}{ctx.Request.PathBase}";

    public static User CurrentUser(HttpContext ctx) => (User)ctx.Items[UserKey]!;

    public static bool IsEditContext(HttpContext ctx) => string.Equals(Query(ctx, "context"), "edit", StringComparison.OrdinalIgnoreCase);

    // ==== Query string

    public static string? Query(HttpContext ctx, string name)
    {
        string? value = ctx.Request.Query[name].ToString();
        return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
    }

    public static int QueryInt(HttpContext ctx, string name, int defaultValue, int min = int.MinValue, int max = int.MaxValue)
    {
        string? raw = Query(ctx, name);
        if (raw == null)
        {
            return defaultValue;
        }
        if (!int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
        {
            throw RestException.InvalidParam(name, $"{name} is not of type integer.");
        }
        if (value < min || value > max)
        {
            string range = max == int.MaxValue ? $"greater than or equal to {min}" : $"between {min} (inclusive) and {max} (inclusive)";
            throw RestException.InvalidParam(name, $"{name} must be {range}");
        }
        return value;
    }

    /// <summary>A comma (or space) separated id list such as exclude=3,4; null when the parameter is absent.</summary>
    public static List<int>? QueryIds(HttpContext ctx, string name)
    {
        string? raw = Query(ctx, name);
        if (raw == null)
        {
            return null;
        }

        var ids = new List<int>();
        foreach (string part in raw.Split([',', ' '], StringSplitOptions.RemoveEmptyEntries))
        {
            if (!int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out int id))
            {
                throw RestException.InvalidParam(name, $"{name}[{ids.Count}] is not of type integer.");
            }
            ids.Add(id);
        }
        return ids;
    }

    /// <summary>
    /// This splits only on commas, while WordPress's wp_parse_list also splits on whitespace.
    /// </summary>
    public static List<string>? QueryList(HttpContext ctx, string name) =>
        Query(ctx, name)?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

    public static bool QueryBool(HttpContext ctx, string name) => IsTrue(Query(ctx, name));

    public static bool IsTrue(string? value) =>
        value != null && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1"
                          || value.Equals("yes", StringComparison.OrdinalIgnoreCase));

    /// <summary>order=asc|desc; WordPress rejects anything else.</summary>
    public static bool Descending(HttpContext ctx, bool defaultDescending)
    {
        string? order = Query(ctx, "order");
        return order?.ToLowerInvariant() switch
        {
            null => defaultDescending,
            "asc" => false,
            "desc" => true,
            _ => throw RestException.InvalidParam("order", "order is not one of asc and desc."),
        };
    }

    public static IOrderedEnumerable<T> OrderBy<T, TKey>(IEnumerable<T> items, Func<T, TKey> key, bool descending) =>
        descending ? items.OrderByDescending(key) : items.OrderBy(key);

    // ==== Search (WordPress splits the search into words, or "quoted phrases", and needs each in some field)

    [GeneratedRegex("\"[^\"]+\"|\\S+")]
    private static partial Regex SearchTermRegex();

    public static bool MatchesSearch(string? search, params string?[] fields)
    {
        if (string.IsNullOrWhiteSpace(search))
        {
            return true;
        }

        // A leading minus stays part of the word here, so "-draft" must be found in a field.
        // WordPress search treats a leading minus as marking a word to exclude.
        foreach (Match term in SearchTermRegex().Matches(search))
        {
            string word = term.Value.Trim('"');
            if (!fields.Any(f => f != null && f.Contains(word, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }
        }
        return true;
    }

    // ==== Request parameters: query string, then form fields or a JSON object body on top (as WordPress merges them)

    public static async Task<JsonObject> ReadParams(HttpRequest request)
    {
        var result = new JsonObject();
        foreach (var (key, value) in request.Query)
        {
            result[key] = value.ToString();
        }

        if (request.HasFormContentType)
        {
            var form = await request.ReadFormAsync();
            foreach (var (key, value) in form)
            {
                result[key] = value.ToString();
            }
            return result;
        }

        using var reader = new StreamReader(request.Body);
        string text = await reader.ReadToEndAsync();
        if (string.IsNullOrWhiteSpace(text))
        {
            return result;
        }

        JsonNode? body;
        try
        {
            body = JsonNode.Parse(text);
        }
        catch (JsonException)
        {
            throw new RestException(400, "rest_invalid_json", "Invalid JSON body passed.");
        }

        if (body is JsonObject bodyObject)
        {
            foreach (var (key, value) in bodyObject)
            {
                result[key] = value?.DeepClone();
            }
        }
        return result;
    }

    /// <summary>True when the parameter is present and not null (null members in the app's bodies mean "not given").</summary>
    public static bool Has(JsonObject o, string key) => o.TryGetPropertyValue(key, out var node) && node != null;

    /// <summary>A string; a {raw, rendered} object gives its raw (or rendered) text.</summary>
    public static string? Str(JsonObject o, string key)
    {
        if (!o.TryGetPropertyValue(key, out var node) || node == null)
        {
            return null;
        }
        return node switch
        {
            JsonObject content => content["raw"]?.GetValue<string>() ?? content["rendered"]?.GetValue<string>(),
            JsonValue value when value.TryGetValue(out string? s) => s,
            JsonValue value => value.ToJsonString(),
            _ => throw RestException.InvalidParam(key, $"{key} is not of type string."),
        };
    }

    public static int? Int(JsonObject o, string key)
    {
        if (!o.TryGetPropertyValue(key, out var node) || node == null)
        {
            return null;
        }
        return ToInt(node) ?? throw RestException.InvalidParam(key, $"{key} is not of type integer.");
    }

    public static bool? Bool(JsonObject o, string key)
    {
        if (!o.TryGetPropertyValue(key, out var node) || node == null)
        {
            return null;
        }
        if (node is JsonValue value)
        {
            if (value.TryGetValue(out bool b))
            {
                return b;
            }
            if (value.TryGetValue(out string? s))
            {
                return IsTrue(s);
            }
            if (value.TryGetValue(out int i))
            {
                return i != 0;
            }
        }
        throw RestException.InvalidParam(key, $"{key} is not of type boolean.");
    }

    /// <summary>An id list: [1,2], ["1","2"], [{id:1},{id:2}] or "1,2".</summary>
    public static List<int>? Ids(JsonObject o, string key)
    {
        if (!o.TryGetPropertyValue(key, out var node) || node == null)
        {
            return null;
        }
        if (node is JsonValue value && value.TryGetValue(out string? s))
        {
            node = new JsonArray(s.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(p => (JsonNode)p.Trim()).ToArray());
        }
        if (node is not JsonArray array)
        {
            throw RestException.InvalidParam(key, $"{key} is not of type array.");
        }

        var ids = new List<int>();
        foreach (var item in array)
        {
            int? id = item == null ? null : ToInt(item);
            if (id == null)
            {
                throw RestException.InvalidParam(key, $"{key}[{ids.Count}] is not of type integer.");
            }
            ids.Add(id.Value);
        }
        return ids;
    }

    public static List<string>? Strings(JsonObject o, string key)
    {
        if (!o.TryGetPropertyValue(key, out var node) || node == null)
        {
            return null;
        }
        if (node is not JsonArray array)
        {
            throw RestException.InvalidParam(key, $"{key} is not of type array.");
        }
        return array.Where(i => i != null).Select(i => i is JsonValue v && v.TryGetValue(out string? s) ? s : i!.ToJsonString()).ToList();
    }

    public static DateTime? Date(JsonObject o, string key)
    {
        string? raw = Str(o, key);
        if (raw == null)
        {
            return null;
        }
        if (!DateTimeOffset.TryParse(raw, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var parsed))
        {
            throw RestException.InvalidParam(key, $"Invalid date.");
        }
        return DateTime.SpecifyKind(parsed.UtcDateTime, DateTimeKind.Utc);
    }

    private static int? ToInt(JsonNode node)
    {
        if (node is JsonObject withId && withId["id"] is JsonNode idNode)
        {
            return ToInt(idNode);
        }
        if (node is JsonValue value)
        {
            if (value.TryGetValue(out int i))
            {
                return i;
            }
            if (value.TryGetValue(out double d) && d == Math.Floor(d))
            {
                return (int)d;
            }
            if (value.TryGetValue(out string? s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsed))
            {
                return parsed;
            }
        }
        return null;
    }

    // ==== Output helpers

    /// <summary>The site's time zone is UTC, so date and date_gmt are the same, written the WordPress way (no offset).</summary>
    public static string Date(DateTime utc) => utc.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);

    public static JsonArray IntArray(IEnumerable<int> ids) => new(ids.Select(i => (JsonNode)i).ToArray());

    public static JsonArray StringArray(IEnumerable<string> items) => new(items.Select(i => (JsonNode)i).ToArray());

    [GeneratedRegex("[^a-z0-9]+")]
    private static partial Regex NonSlugRegex();

    /// <summary>
    /// Any character outside a-z and 0-9 is replaced, so accented letters are lost: "Café" gives
    /// "caf-" and then "caf". WordPress's sanitize_title first turns such letters into plain ones
    /// and gives "cafe".
    /// </summary>
    public static string Slugify(string text) => NonSlugRegex().Replace(text.ToLowerInvariant(), "-").Trim('-');

    [GeneratedRegex("<[^>]*>")]
    private static partial Regex TagRegex();

    /// <summary>
    /// Only the tags are removed here, while WordPress's wp_strip_all_tags also drops the contents
    /// of script and style elements.
    /// </summary>
    public static string StripTags(string html) => TagRegex().Replace(html, "");

    /// <summary>A small wpautop: plain text paragraphs become &lt;p&gt; blocks, HTML is left as it is.</summary>
    public static string Autop(string raw)
    {
        if (string.IsNullOrWhiteSpace(raw) || raw.TrimStart().StartsWith('<'))
        {
            return raw;
        }
        var paragraphs = raw.Replace("\r\n", "\n").Split("\n\n", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return string.Concat(paragraphs.Select(p => $"<p>{p.Replace("\n", "<br />\n")}</p>\n"));
    }
}
