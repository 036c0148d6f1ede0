// Stand-in for the customer's WordPress site (Jetty plug-in): the in-memory data, seeded from seed.json.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace JettyServer;

public sealed class User
{
    public int Id { get; set; }
    public string Username { get; set; } = "";
    public byte[] PasswordHash { get; set; } = [];
    public byte[] PasswordSalt { get; set; } = [];
    public string Name { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Url { get; set; } = "";
    public string Description { get; set; } = "";
    public string Nickname { get; set; } = "";
    public string Slug { get; set; } = "";
    public string Locale { get; set; } = "en_US";
    public List<string> Roles { get; set; } = [];
    public DateTime Registered { get; set; } = DateTime.UtcNow;
    public string Phone { get; set; } = "";
    public string Sms { get; set; } = "";
    public string Organization { get; set; } = "";
    public string Position { get; set; } = "";
    public List<int> UserTags { get; set; } = [];
    public List<int> Subscriptions { get; set; } = [];
    public List<int> Groups { get; set; } = [];

    public User Clone()
    {
        var copy = (User)MemberwiseClone();
        copy.Roles = [.. Roles];
        copy.UserTags = [.. UserTags];
        copy.Subscriptions = [.. Subscriptions];
        copy.Groups = [.. Groups];
        return copy;
    }

    /// <summary>Roles that may edit other users (WordPress edit_users).</summary>
    public bool IsAdmin => Roles.Any(r => r is "administrator" or "network_admin" or "site_admin" or "user_admin");
}

public sealed class Term
{
    public int Id { get; set; }
    public string Taxonomy { get; set; } = "";
    public string Name { get; set; } = "";
    public string Slug { get; set; } = "";
    public string Description { get; set; } = "";
    public int Parent { get; set; }
}

/// <summary>A row of wp_posts: posts, talking points, templates, status-board notes and inquiries.</summary>
public sealed class PostItem
{
    public int Id { get; set; }
    public string Type { get; set; } = "post";
    /// <summary>
    /// One timestamp per post serves as both the local and the GMT date. WordPress keeps post_date
    /// in the site's time zone and a separate post_date_gmt beside it.
    /// </summary>
    public DateTime Date { get; set; } = DateTime.UtcNow;
    public DateTime Modified { get; set; } = DateTime.UtcNow;
    public string Slug { get; set; } = "";
    public string Status { get; set; } = "publish";
    public string Title { get; set; } = "";
    public string Content { get; set; } = "";
    public string Excerpt { get; set; } = "";
    public int Author { get; set; }
    public int Parent { get; set; }
    public int MenuOrder { get; set; }
    public int FeaturedMedia { get; set; }
    public string CommentStatus { get; set; } = "open";
    public string PingStatus { get; set; } = "open";
    public string Format { get; set; } = "standard";
    public string Template { get; set; } = "";
    public bool Sticky { get; set; }
    /// <summary>taxonomy -> term ids (category, post_tag, talking_points_category, inquiry_category).</summary>
    public Dictionary<string, List<int>> Terms { get; set; } = [];
    public List<int> Followers { get; set; } = [];
    public List<string> Folders { get; set; } = [];
    /// <summary>external approver id -> approved.</summary>
    public List<(int ApproverId, bool Approved)> ExternalApprovals { get; set; } = [];
    public JsonObject? ApprovalStatus { get; set; }

    // ==== inquiries
    public int Owner { get; set; }
    public int Contact { get; set; }
    public DateTime? InquiryDateTime { get; set; }
    public string InquiryStatus { get; set; } = "Open";
    public string InquirySource { get; set; } = "Email";
    public string OtherSource { get; set; } = "";
    public List<JsonObject> Activities { get; set; } = [];

    /// <summary>A copy to apply an update to, so that a rejected update changes nothing.</summary>
    public PostItem Clone()
    {
        var copy = (PostItem)MemberwiseClone();
        copy.Terms = Terms.ToDictionary(t => t.Key, t => t.Value.ToList());
        copy.Followers = [.. Followers];
        copy.Folders = [.. Folders];
        copy.ExternalApprovals = [.. ExternalApprovals];
        copy.Activities = [.. Activities];
        return copy;
    }

    public List<int> TermIds(string taxonomy) =>
        Terms.TryGetValue(taxonomy, out var ids) ? ids : Terms[taxonomy] = [];
}

public sealed class Checklist
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public bool IsActive { get; set; } = true;
    public int Parent { get; set; }
    public int Position { get; set; }
}

public sealed class ChecklistTask
{
    public int Id { get; set; }
    public int Checklist { get; set; }
    public string Status { get; set; } = "publish";
    public string Title { get; set; } = "";
    public string Content { get; set; } = "";
    public int Author { get; set; }
    public int Parent { get; set; }
    public bool IsCompleted { get; set; }
    /// <summary>menu_order; the app reads it as "position".</summary>
    public int Position { get; set; }
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    public ChecklistTask Clone() => (ChecklistTask)MemberwiseClone();
}

public sealed class Approver
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
    public bool Archived { get; set; }
}

/// <summary>
/// All data, including the login tokens in _tokens, lives only in process memory and is rebuilt
/// from the seed file at each start. Every change and every issued token is therefore gone after a
/// restart, unlike WordPress, which keeps users, posts and terms in its database.
/// </summary>
public sealed class JettyStore
{
    private static readonly TimeSpan _tokenLifetime = TimeSpan.FromDays(7);

    private readonly Dictionary<string, (int UserId, DateTime Expires)> _tokens = [];
    private int _nextUserId = 1;
    private int _nextPostId = 1;
    private int _nextTermId = 1;
    private int _nextApproverId = 1;
    private int _nextActivityId = 1;

    /// <summary>All reads and writes take this lock.</summary>
    public object Sync { get; } = new();

    public List<User> Users { get; } = [];
    public List<Term> Terms { get; } = [];
    public List<PostItem> Posts { get; } = [];
    public List<Checklist> Checklists { get; } = [];
    public List<ChecklistTask> Tasks { get; } = [];
    public List<Approver> Approvers { get; } = [];
    public JsonObject Statuses { get; private set; } = [];
    public JsonObject? MediaMonitorSettings { get; set; }
    public List<JsonObject> Mentions { get; } = [];
    public string NotifiedTokenHeader { get; private set; } = "x-api-key";
    public string NotifiedToken { get; private set; } = "";

    // ==== Seed

    public static JettyStore Load(string seedPath)
    {
        var seed = JsonNode.Parse(File.ReadAllText(seedPath))!.AsObject();
        var store = new JettyStore();

        foreach (var (route, taxonomy) in Taxonomies.ByRoute)
        {
            foreach (var t in Items(seed, route))
            {
                var term = new Term { Id = Rest.Int(t, "id") ?? store._nextTermId, Taxonomy = taxonomy };
                Taxonomies.Apply(term, t);
                store.AddTerm(term);
            }
        }

        foreach (var u in Items(seed, "users"))
        {
            var user = new User { Id = Rest.Int(u, "id") ?? store._nextUserId, Username = Rest.Str(u, "username")! };
            store.SetPassword(user, Rest.Str(u, "password") ?? throw new InvalidDataException($"seed user {user.Username} has no password"));
            user.Roles = Rest.Strings(u, "roles") ?? ["subscriber"];
            user.Registered = Rest.Date(u, "registered_date") ?? user.Registered;
            UserRoutes.Apply(user, u, store);
            store.AddUser(user);
        }

        if (store.Users.Count == 0)
        {
            throw new InvalidDataException($"{seedPath}: the seed needs at least one user");
        }

        foreach (var a in Items(seed, "external_approvers"))
        {
            var approver = new Approver
            {
                Id = Rest.Int(a, "id") ?? store._nextApproverId,
                Name = Rest.Str(a, "name") ?? "",
                Archived = Rest.Bool(a, "archived") ?? false,
            };
            store.Approvers.Add(approver);
            store._nextApproverId = Math.Max(store._nextApproverId, approver.Id + 1);
        }

        foreach (var type in PostTypes.All)
        {
            foreach (var p in Items(seed, type.SeedKey))
            {
                var item = new PostItem { Id = Rest.Int(p, "id") ?? store._nextPostId, Type = type.Type, Author = store.Users[0].Id };
                item.Date = Rest.Date(p, "date") ?? item.Date;
                item.Modified = Rest.Date(p, "modified") ?? item.Date;
                PostTypes.Apply(type, item, p, store);
                if (type.Type == InquiryRoutes.Definition.Type)
                {
                    foreach (var activity in Items(p, "activities"))
                    {
                        item.Activities.Add(InquiryRoutes.SeedActivity(store, item, activity));
                    }
                }
                store.AddPost(item);
            }
        }

        foreach (var c in Items(seed, "checklists"))
        {
            var checklist = new Checklist { Id = Rest.Int(c, "id") ?? store._nextPostId };
            ChecklistRoutes.Apply(checklist, c);
            store.Checklists.Add(checklist);
            store._nextPostId = Math.Max(store._nextPostId, checklist.Id + 1);
        }

        foreach (var t in Items(seed, "tasks"))
        {
            var task = new ChecklistTask { Id = Rest.Int(t, "id") ?? store._nextPostId, Author = store.Users[0].Id };
            task.CreatedAt = Rest.Date(t, "createdAt") ?? task.CreatedAt;
            ChecklistRoutes.Apply(task, t);
            store.Tasks.Add(task);
            store._nextPostId = Math.Max(store._nextPostId, task.Id + 1);
        }

        store.Statuses = seed["statuses"]?.AsObject().DeepClone().AsObject() ?? [];
        store.MediaMonitorSettings = seed["media_monitor_settings"]?.DeepClone().AsObject();
        if (seed["notified"] is JsonObject notified)
        {
            store.NotifiedTokenHeader = Rest.Str(notified, "token_header") ?? store.NotifiedTokenHeader;
            store.NotifiedToken = Environment.GetEnvironmentVariable("JETTY_NOTIFIED_TOKEN") ?? Rest.Str(notified, "token") ?? "";
            store.Mentions.AddRange(Items(notified, "mentions").Select(m => (JsonObject)m.DeepClone()));
        }
        return store;
    }

    private static IEnumerable<JsonObject> Items(JsonObject parent, string key) =>
        parent[key] is JsonArray array ? array.OfType<JsonObject>() : [];

    // ==== Users, passwords, tokens

    public void AddUser(User user)
    {
        Users.Add(user);
        _nextUserId = Math.Max(_nextUserId, user.Id + 1);
    }

    public User? FindUser(int id) => Users.FirstOrDefault(u => u.Id == id);

    /// <summary>Logs in by user name or e-mail, as WordPress does.</summary>
    public User? FindLogin(string login) =>
        Users.FirstOrDefault(u => string.Equals(u.Username, login, StringComparison.OrdinalIgnoreCase))
        ?? (login.Contains('@') ? Users.FirstOrDefault(u => string.Equals(u.Email, login, StringComparison.OrdinalIgnoreCase)) : null);

    public void SetPassword(User user, string password)
    {
        user.PasswordSalt = RandomNumberGenerator.GetBytes(16);
        user.PasswordHash = Hash(password, user.PasswordSalt);
    }

    public static bool CheckPassword(User user, string password) =>
        CryptographicOperations.FixedTimeEquals(Hash(password, user.PasswordSalt), user.PasswordHash);

    /// <summary>
    /// Salt and hash are kept as separate byte arrays and made with PBKDF2-SHA256. They are derived
    /// afresh from the seed's plain-text password each time the store loads. WordPress instead
    /// stores a single hash string, with its salt inside, in user_pass, and does not use PBKDF2.
    /// </summary>
    private static byte[] Hash(string password, byte[] salt) =>
        Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 10_000, HashAlgorithmName.SHA256, 32);

    public string IssueToken(User user)
    {
        string token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        _tokens[token] = (user.Id, DateTime.UtcNow + _tokenLifetime);
        return token;
    }

    public User? UserForToken(string token)
    {
        if (!_tokens.TryGetValue(token, out var session))
        {
            return null;
        }
        if (session.Expires < DateTime.UtcNow)
        {
            _tokens.Remove(token);
            return null;
        }
        return FindUser(session.UserId);
    }

    // ==== Terms

    public void AddTerm(Term term)
    {
        Terms.Add(term);
        _nextTermId = Math.Max(_nextTermId, term.Id + 1);
    }

    public int NewTermId() => _nextTermId++;

    public Term? FindTerm(string taxonomy, int id) => Terms.FirstOrDefault(t => t.Id == id && t.Taxonomy == taxonomy);

    /// <summary>How many (not trashed) objects carry the term.</summary>
    public int TermCount(Term term) => term.Taxonomy switch
    {
        "user_tags" => Users.Count(u => u.UserTags.Contains(term.Id)),
        "subscriptions" => Users.Count(u => u.Subscriptions.Contains(term.Id)),
        "groups" => Users.Count(u => u.Groups.Contains(term.Id)),
        _ => Posts.Count(p => p.Status != "trash" && p.Terms.TryGetValue(term.Taxonomy, out var ids) && ids.Contains(term.Id)),
    };

    // ==== Posts

    public void AddPost(PostItem item)
    {
        Posts.Add(item);
        _nextPostId = Math.Max(_nextPostId, item.Id + 1);
    }

    public int NewPostId() => _nextPostId++;

    public int NewActivityId() => _nextActivityId++;

    /// <summary>Puts the updated copy in the place of the original.</summary>
    public static void Replace<T>(List<T> list, T original, T updated) => list[list.IndexOf(original)] = updated;

    public PostItem? FindPost(string type, int id) => Posts.FirstOrDefault(p => p.Id == id && p.Type == type);

    public Approver? FindApprover(int id) => Approvers.FirstOrDefault(a => a.Id == id);
}
