// Stand-in for the customer's WordPress site (Jetty plug-in): Jetty checklists and their tasks (ticked off one by one).
using System.Globalization;
using System.Text.Json.Nodes;

namespace JettyServer;

public static class ChecklistRoutes
{
    public static void Map(RouteGroupBuilder jetty)
    {
        jetty.MapGet("/checklists", (HttpContext ctx, JettyStore store) =>
        {
            lock (store.Sync)
            {
                var checklists = store.Checklists.OrderBy(c => c.Position).ThenBy(c => c.Id).ToList();
                ctx.Response.Headers["X-WP-Total"] = checklists.Count.ToString(CultureInfo.InvariantCulture);
                return Rest.Json(new JsonArray(checklists.Select(c => (JsonNode)Json(store, c)).ToArray()));
            }
        });

        jetty.MapGet("/tasks", (HttpContext ctx, JettyStore store) =>
        {
            var checklist = Rest.QueryIds(ctx, "checklist");
            bool descending = Rest.Descending(ctx, false);
            string orderBy = Rest.Query(ctx, "orderby") ?? "menu_order";
            lock (store.Sync)
            {
                var tasks = store.Tasks.Where(t => checklist == null || checklist.Contains(t.Checklist));
                tasks = orderBy switch
                {
                    "menu_order" => Rest.OrderBy(tasks, t => t.Position, descending).ThenBy(t => t.Id),
                    "id" => Rest.OrderBy(tasks, t => t.Id, descending),
                    "title" => Rest.OrderBy(tasks, t => t.Title, descending),
                    "date" => Rest.OrderBy(tasks, t => t.CreatedAt, descending),
                    _ => throw RestException.InvalidParam("orderby", "orderby is not one of menu_order, id, title and date."),
                };
                var list = tasks.ToList();
                // Every matching task is returned and only X-WP-Total is set. The WordPress REST
                // post controllers page their results, ten per page unless per_page says
                // otherwise, and also send X-WP-TotalPages.
                ctx.Response.Headers["X-WP-Total"] = list.Count.ToString(CultureInfo.InvariantCulture);
                return Rest.Json(new JsonArray(list.Select(t => (JsonNode)Json(t)).ToArray()));
            }
        });

        jetty.MapPost("/tasks/{id:int}", async (int id, HttpContext ctx, JettyStore store) =>
        {
            var body = await Rest.ReadParams(ctx.Request);
            lock (store.Sync)
            {
                var original = store.Tasks.FirstOrDefault(t => t.Id == id)
                               ?? throw new RestException(404, "rest_post_invalid_id", "Invalid post ID.");
                var task = original.Clone();
                Apply(task, body);
                JettyStore.Replace(store.Tasks, original, task);
                return Rest.Json(Json(task));
            }
        });
    }

    public static void Apply(Checklist checklist, JsonObject o)
    {
        checklist.Name = Rest.Str(o, "name") ?? checklist.Name;
        checklist.Description = Rest.Str(o, "description") ?? checklist.Description;
        checklist.IsActive = Rest.Bool(o, "isActive") ?? checklist.IsActive;
        checklist.Parent = Rest.Int(o, "parent") ?? checklist.Parent;
        checklist.Position = Rest.Int(o, "position") ?? Rest.Int(o, "menu_order") ?? checklist.Position;
    }

    /// <summary>The checklist a task belongs to is fixed; the app changes isCompleted (and may send the rest back).</summary>
    public static void Apply(ChecklistTask task, JsonObject o)
    {
        task.Checklist = task.Checklist == 0 ? Rest.Int(o, "checklist") ?? 0 : task.Checklist;
        task.Status = Rest.Str(o, "status") is { Length: > 0 } status ? status : task.Status;
        task.Title = Rest.Str(o, "title") ?? task.Title;
        task.Content = Rest.Str(o, "content") ?? task.Content;
        task.Parent = Rest.Int(o, "parent") ?? task.Parent;
        task.IsCompleted = Rest.Bool(o, "isCompleted") ?? task.IsCompleted;
        task.Position = Rest.Int(o, "position") ?? Rest.Int(o, "menu_order") ?? task.Position;
    }

    private static JsonObject Json(JettyStore store, Checklist c)
    {
        var tasks = store.Tasks.Where(t => t.Checklist == c.Id && t.Status != "trash").ToList();
        return new JsonObject
        {
            ["id"] = c.Id,
            ["name"] = c.Name,
            ["description"] = c.Description,
            ["isCompleted"] = tasks.Count > 0 && tasks.All(t => t.IsCompleted),
            ["isActive"] = c.IsActive,
            ["parent"] = c.Parent,
            ["position"] = c.Position,
        };
    }

    private static JsonObject Json(ChecklistTask t) => new()
    {
        ["id"] = t.Id,
        ["status"] = t.Status,
        ["title"] = t.Title,
        ["content"] = t.Content,
        ["author"] = t.Author,
        ["parent"] = t.Parent,
        ["isCompleted"] = t.IsCompleted,
        ["checklist"] = t.Checklist,
        // PHP's DateTime as json_encode writes it.
        ["createdAt"] = new JsonObject
        {
            ["date"] = t.CreatedAt.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture),
            ["timezone_type"] = 3,
            ["timezone"] = "UTC",
        },
        ["position"] = t.Position,
    };
}
