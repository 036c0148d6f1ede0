// Stand-in for the customer's WordPress site (Jetty plug-in): the JWT auth plug-in (token, token/validate, Bearer check) and the WordPress users routes.
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace JettyServer;

public static class AuthRoutes
{
    /// <summary>What token/validate answers for a good token (the JWT auth plug-in's code).</summary>
    public const string ValidTokenCode = "jwt_auth_valid_token";

    public static void Map(RouteGroupBuilder wpJson)
    {
        wpJson.MapPost("/jwt-auth/v1/token", Login);
        wpJson.MapPost("/jwt-auth/v1/token/validate", (HttpContext ctx, JettyStore store) =>
        {
            lock (store.Sync)
            {
                Authenticate(ctx, store, requireHeader: true);
            }
            return Rest.Json(new JsonObject { ["code"] = ValidTokenCode, ["data"] = new JsonObject { ["status"] = 200 } });
        });
    }

    /// <summary>Endpoint filter for every route but the token ones: a valid "Authorization: Bearer &lt;token&gt;" is required.</summary>
    public static async ValueTask<object?> RequireToken(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
    {
        var ctx = context.HttpContext;
        var store = ctx.RequestServices.GetRequiredService<JettyStore>();
        lock (store.Sync)
        {
            ctx.Items[Rest.UserKey] = Authenticate(ctx, store, requireHeader: false);
        }
        return await next(context);
    }

    private static User Authenticate(HttpContext ctx, JettyStore store, bool requireHeader)
    {
        string header = ctx.Request.Headers.Authorization.ToString().Trim();
        if (header.Length == 0)
        {
            throw requireHeader
                ? new RestException(401, "jwt_auth_no_auth_header", "Authorization header not found.")
                : new RestException(401, "rest_not_logged_in", "You are not currently logged in.");
        }
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
        {
            throw new RestException(401, "jwt_auth_bad_auth_header", "Authorization header malformed.");
        }
        return store.UserForToken(header["Bearer ".Length..].Trim())
               ?? throw new RestException(401, "jwt_auth_invalid_token", "Invalid or expired token.");
    }

    /// <summary>Takes username/password from form fields (multipart or urlencoded), a JSON object, the query string or Basic credentials.</summary>
    private static async Task<IResult> Login(HttpContext ctx, JettyStore store)
    {
        var body = await Rest.ReadParams(ctx.Request);
        string? username = Rest.Str(body, "username")?.Trim();
        string? password = Rest.Str(body, "password");
        if (string.IsNullOrEmpty(username) && BasicCredentials(ctx) is { } basic)
        {
            (username, password) = basic;
        }

        if (string.IsNullOrEmpty(username))
        {
            throw LoginError("empty_username", "The username field is empty.");
        }
        if (string.IsNullOrEmpty(password))
        {
            throw LoginError("empty_password", "The password field is empty.");
        }

        lock (store.Sync)
        {
            var user = store.FindLogin(username);
            if (user == null)
            {
                throw username.Contains('@')
                    ? LoginError("invalid_email", "Unknown email address. Check again or try your username.")
                    : LoginError("invalid_username",
                        $"The username {username} is not registered on this site. If you are unsure of your username, try your email address instead.");
            }
            if (!JettyStore.CheckPassword(user, password))
            {
                throw LoginError("incorrect_password", $"The password you entered for the username {user.Username} is incorrect.");
            }

            return Rest.Json(new JsonObject
            {
                ["token"] = store.IssueToken(user),
                ["user_email"] = user.Email,
                ["user_nicename"] = user.Slug,
                ["user_display_name"] = user.Name,
                ["id"] = user.Id,
            });
        }
    }

    private static RestException LoginError(string code, string message) => new(403, $"[jetty_jwt_auth] {code}", message);

    private static (string User, string Password)? BasicCredentials(HttpContext ctx)
    {
        string header = ctx.Request.Headers.Authorization.ToString().Trim();
        if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }
        try
        {
            string decoded = Encoding.UTF8.GetString(Convert.FromBase64String(header[6..].Trim()));
            int colon = decoded.IndexOf(':');
            return colon > 0 ? (decoded[..colon], decoded[(colon + 1)..]) : null;
        }
        catch (FormatException)
        {
            return null;
        }
    }
}

public static class UserRoutes
{
    public static void Map(RouteGroupBuilder wp)
    {
        wp.MapGet("/users/me", (HttpContext ctx, JettyStore store) =>
        {
            lock (store.Sync)
            {
                return Rest.Json(Json(ctx, store, Rest.CurrentUser(ctx), Rest.IsEditContext(ctx)));
            }
        });
        wp.MapGet("/users", List);
        wp.MapGet("/users/{id:int}", (int id, HttpContext ctx, JettyStore store) =>
        {
            lock (store.Sync)
            {
                return Rest.Json(Json(ctx, store, Find(store, id), Rest.IsEditContext(ctx)));
            }
        });
        wp.MapPost("/users/{id:int}", async (int id, HttpContext ctx, JettyStore store) =>
            Update(ctx, store, id, await Rest.ReadParams(ctx.Request)));
    }

    private static User Find(JettyStore store, int id) =>
        store.FindUser(id) ?? throw new RestException(404, "rest_user_invalid_id", "Invalid user ID.");

    private static IResult List(HttpContext ctx, JettyStore store)
    {
        string? search = Rest.Query(ctx, "search");
        var roles = Rest.QueryList(ctx, "roles");
        var include = Rest.QueryIds(ctx, "include");
        var exclude = Rest.QueryIds(ctx, "exclude");
        var slugs = Rest.QueryList(ctx, "slug");
        bool descending = Rest.Descending(ctx, false);
        string orderBy = Rest.Query(ctx, "orderby") ?? "name";

        lock (store.Sync)
        {
            // WordPress limits callers without list_users to users who have published posts. This
            // stub filters only on the query parameters, so every stored user who matches them is
            // listed, whoever asks.
            var users = store.Users.Where(u => (search == null || new[] { u.Username, u.Email, u.Name, u.Slug, u.Url }
                                                    .Any(f => f.Contains(search, StringComparison.OrdinalIgnoreCase)))
                                               && (roles == null || u.Roles.Intersect(roles).Any())
                                               && (include == null || include.Contains(u.Id))
                                               && (exclude == null || !exclude.Contains(u.Id))
                                               && (slugs == null || slugs.Contains(u.Slug)));
            // WordPress also accepts include_slugs as a users orderby value. This stub answers
            // that value with the invalid-parameter error from the default branch.
            users = orderBy switch
            {
                "name" => Rest.OrderBy(users, u => u.Name, descending),
                "id" => Rest.OrderBy(users, u => u.Id, descending),
                "slug" => Rest.OrderBy(users, u => u.Slug, descending),
                "email" => Rest.OrderBy(users, u => u.Email, descending),
                "url" => Rest.OrderBy(users, u => u.Url, descending),
                "registered_date" => Rest.OrderBy(users, u => u.Registered, descending),
                "include" when include != null => users.OrderBy(u => include.IndexOf(u.Id)),
                _ => throw RestException.InvalidParam("orderby", "orderby is not one of id, include, name, registered_date, slug, email and url."),
            };
            bool edit = Rest.IsEditContext(ctx);
            return Rest.Paged(ctx, users.ToList(), u => Json(ctx, store, u, edit));
        }
    }

    private static IResult Update(HttpContext ctx, JettyStore store, int id, JsonObject body)
    {
        lock (store.Sync)
        {
            var original = Find(store, id);
            var user = original.Clone();
            var current = Rest.CurrentUser(ctx);
            if (current.Id != user.Id && !current.IsAdmin)
            {
                throw new RestException(403, "rest_cannot_edit", "Sorry, you are not allowed to edit this user.");
            }

            string? username = Rest.Str(body, "username");
            if (!string.IsNullOrEmpty(username) && username != user.Username)
            {
                throw new RestException(400, "rest_user_invalid_argument", "Username isn't editable.");
            }

            string? email = Rest.Str(body, "email");
            if (!string.IsNullOrEmpty(email))
            {
                if (!MailAddress.TryCreate(email, out _))
                {
                    throw RestException.InvalidParam("email", "Invalid email address.");
                }
                if (store.Users.Any(u => u.Id != user.Id && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new RestException(400, "rest_user_invalid_email", "Invalid email address.");
                }
            }

            var roles = Rest.Strings(body, "roles");
            if (roles != null && !roles.Order().SequenceEqual(user.Roles.Order()))
            {
                if (!current.IsAdmin)
                {
                    throw new RestException(403, "rest_cannot_edit_roles", "Sorry, you are not allowed to edit roles of this user.");
                }
                user.Roles = roles;
            }

            if (Rest.Str(body, "password") is { Length: > 0 } password)
            {
                store.SetPassword(user, password);
            }

            Apply(user, body, store);
            JettyStore.Replace(store.Users, original, user);
            return Rest.Json(Json(ctx, store, user, true));
        }
    }

    /// <summary>Memberships (user_tags, subscriptions, groups) may come as ids or as {id, ...} objects.
    /// The writable members that are given (present, not null, and for strings not empty where WordPress needs a value).</summary>
    public static void Apply(User user, JsonObject o, JettyStore store)
    {
        user.FirstName = Rest.Str(o, "first_name") ?? user.FirstName;
        user.LastName = Rest.Str(o, "last_name") ?? user.LastName;
        user.Email = NonEmpty(Rest.Str(o, "email")) ?? user.Email;
        user.Url = Rest.Str(o, "url") ?? user.Url;
        user.Description = Rest.Str(o, "description") ?? user.Description;
        user.Locale = NonEmpty(Rest.Str(o, "locale")) ?? user.Locale;
        user.Phone = Rest.Str(o, "phone") ?? user.Phone;
        user.Sms = Rest.Str(o, "sms") ?? user.Sms;
        user.Organization = Rest.Str(o, "organization") ?? user.Organization;
        user.Position = Rest.Str(o, "position") ?? user.Position;
        user.Name = NonEmpty(Rest.Str(o, "name")) ?? (user.Name.Length > 0 ? user.Name : DefaultName(user));
        user.Nickname = NonEmpty(Rest.Str(o, "nickname")) ?? (user.Nickname.Length > 0 ? user.Nickname : user.Username);
        user.Slug = NonEmpty(Rest.Str(o, "slug")) is { } slug ? Rest.Slugify(slug)
            : user.Slug.Length > 0 ? user.Slug : Rest.Slugify(user.Username);

        user.UserTags = Terms(o, "user_tags", store) ?? user.UserTags;
        user.Subscriptions = Terms(o, "subscriptions", store) ?? user.Subscriptions;
        user.Groups = Terms(o, "groups", store) ?? user.Groups;
    }

    private static string? NonEmpty(string? s) => string.IsNullOrWhiteSpace(s) ? null : s.Trim();

    private static string DefaultName(User user) =>
        NonEmpty($"{user.FirstName} {user.LastName}") ?? user.Username;

    private static List<int>? Terms(JsonObject o, string taxonomy, JettyStore store) =>
        Rest.Ids(o, taxonomy)?.Distinct().Where(i => store.FindTerm(taxonomy, i) != null).ToList();

    public static JsonObject Json(HttpContext ctx, JettyStore store, User user, bool edit)
    {
        string site = Rest.SiteUrl(ctx);
        string hash = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(user.Email.Trim().ToLowerInvariant())));
        var avatars = new JsonObject();
        foreach (int size in new[] { 24, 48, 96 })
        {
            avatars[$"{size}"] = $"https://secure.gravatar.com/avatar/{hash}?s={size}&d=mm&r=g";
        }

        if (!edit)
        {
            return new JsonObject
            {
                ["id"] = user.Id,
                ["name"] = user.Name,
                ["url"] = user.Url,
                ["description"] = user.Description,
                ["link"] = $"{site}/author/{user.Slug}/",
                ["slug"] = user.Slug,
                ["avatar_urls"] = avatars,
                ["meta"] = new JsonArray(),
            };
        }

        // WordPress lists every capability the user's roles grant (its allcaps). This stub gives
        // only read, one entry per role name and, for admins, list_users and edit_users, so a
        // capability check on any other name finds nothing here.
        var capabilities = new JsonObject { ["read"] = true };
        var extraCapabilities = new JsonObject();
        foreach (string role in user.Roles)
        {
            capabilities[role] = true;
            extraCapabilities[role] = true;
        }
        if (user.IsAdmin)
        {
            capabilities["list_users"] = true;
            capabilities["edit_users"] = true;
        }

        return new JsonObject
        {
            ["id"] = user.Id,
            ["username"] = user.Username,
            ["name"] = user.Name,
            ["first_name"] = user.FirstName,
            ["last_name"] = user.LastName,
            ["email"] = user.Email,
            ["url"] = user.Url,
            ["description"] = user.Description,
            ["link"] = $"{site}/author/{user.Slug}/",
            ["locale"] = user.Locale,
            ["nickname"] = user.Nickname,
            ["slug"] = user.Slug,
            ["roles"] = Rest.StringArray(user.Roles),
            ["registered_date"] = user.Registered.ToString("yyyy-MM-dd'T'HH:mm:ss'+00:00'"),
            ["capabilities"] = capabilities,
            ["extra_capabilities"] = extraCapabilities,
            ["avatar_urls"] = avatars,
            ["meta"] = new JsonArray(),
            ["phone"] = user.Phone,
            ["sms"] = user.Sms,
            ["organization"] = user.Organization,
            ["position"] = user.Position,
            ["user_tags"] = Memberships(store, "user_tags", user.UserTags, withSlug: true),
            ["subscriptions"] = Memberships(store, "subscriptions", user.Subscriptions, withSlug: true),
            ["groups"] = Memberships(store, "groups", user.Groups, withSlug: false),
        };
    }

    /// <summary>The contact's tags, subscriptions and groups as the app's models read them: [{id, name(, slug)}].</summary>
    private static JsonArray Memberships(JettyStore store, string taxonomy, List<int> ids, bool withSlug) =>
        new(ids.Select(id => store.FindTerm(taxonomy, id)).OfType<Term>().Select(t =>
        {
            var json = new JsonObject { ["id"] = t.Id, ["name"] = t.Name };
            if (withSlug)
            {
                json["slug"] = t.Slug;
            }
            return (JsonNode)json;
        }).ToArray());
}
