// Stand-in for the customer's WordPress site (Jetty plug-in): hosting and setup of the replacement server.
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace JettyServer;

/// <summary>
/// Builds the server: https://localhost:5443 under the path base /jetty.site, so the app's login domain
/// "localhost:5443/jetty.site" gives https://localhost:5443/jetty.site/wp-json/...
/// Settings (first found wins): command line --urls / --pathbase / --seed, environment JETTY_URLS / JETTY_PATH_BASE /
/// JETTY_SEED, then ASPNETCORE_URLS (set by the launch profile), then the defaults.
/// </summary>
public static class JettyServerApp
{
    public const string DefaultUrl = "https://localhost:5443";
    public const string DefaultPathBase = "/jetty.site";

    public static WebApplication Build(string[] args, string? seedPath = null)
    {
        string urls = Setting(args, "--urls", "JETTY_URLS") ?? Environment.GetEnvironmentVariable("ASPNETCORE_URLS") ?? DefaultUrl;
        string pathBase = PathBase(args);
        seedPath ??= Setting(args, "--seed", "JETTY_SEED") ?? Path.Combine(AppContext.BaseDirectory, "seed.json");

        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.WebHost.UseUrls(urls);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.AddSingleton(JettyStore.Load(seedPath));

        var app = builder.Build();

        // WordPress answers every error, unknown routes included, as {code, message, data:{status}}.
        app.Use(async (ctx, next) =>
        {
            try
            {
                await next();
            }
            catch (RestException e) when (!ctx.Response.HasStarted)
            {
                await Rest.WriteError(ctx, e);
            }
            catch (Exception e) when (!ctx.Response.HasStarted)
            {
                app.Logger.LogError(e, "Unhandled error for {Path}", ctx.Request.Path);
                await Rest.WriteError(ctx, new RestException(500, "internal_server_error", "There has been a critical error on this website."));
            }
        });
        app.UseStatusCodePages(async status =>
        {
            var ctx = status.HttpContext;
            if (ctx.Response.StatusCode is 404 or 405)
            {
                await Rest.WriteError(ctx, RestException.NoRoute());
            }
        });
        if (pathBase.Length > 0)
        {
            app.UsePathBase(pathBase);
            // The site lives in the folder: /wp-json is only there under the path base. (The Notified API is not WordPress.)
            app.Use(async (ctx, next) =>
            {
                if (ctx.Request.Path.StartsWithSegments("/wp-json") && ctx.Request.PathBase != pathBase)
                {
                    throw RestException.NoRoute();
                }
                await next();
            });
        }
        app.UseRouting();

        var wpJson = app.MapGroup("/wp-json");
        AuthRoutes.Map(wpJson);

        var secured = app.MapGroup("/wp-json").AddEndpointFilter(AuthRoutes.RequireToken);
        var wp = secured.MapGroup("/wp/v2");
        var jetty = secured.MapGroup("/jetty/vbeta1");
        UserRoutes.Map(wp);
        PostRoutes.Map(wp, jetty);
        ContactRoutes.Map(wp);
        TalkingPointRoutes.Map(wp, jetty);
        TemplateRoutes.Map(jetty);
        ChecklistRoutes.Map(jetty);
        NoteRoutes.Map(jetty);
        InquiryRoutes.Map(wp, jetty);
        PlansAndGuidesRoutes.Map(jetty);
        MediaMonitorRoutes.Map(jetty, app);

        return app;
    }

    /// <summary>The folder the site lives in ("" for none).</summary>
    public static string PathBase(string[] args) => (Setting(args, "--pathbase", "JETTY_PATH_BASE") ?? DefaultPathBase).TrimEnd('/');

    /// <summary>The addresses the server listens on once started (port 0 resolved).</summary>
    public static IReadOnlyCollection<string> BoundAddresses(WebApplication app) =>
        app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses.ToList() ?? [];

    private static string? Setting(string[] args, string option, string environmentVariable)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i].Equals(option, StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
            {
                return args[i + 1];
            }
            if (args[i].StartsWith(option + "=", StringComparison.OrdinalIgnoreCase))
            {
                return args[i][(option.Length + 1)..];
            }
        }
        return Environment.GetEnvironmentVariable(environmentVariable);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        var app = JettyServerApp.Build(args);
        app.Lifetime.ApplicationStarted.Register(() =>
            Console.WriteLine("Jetty replacement server: "
                              + string.Join(", ", JettyServerApp.BoundAddresses(app).Select(a => a + JettyServerApp.PathBase(args) + "/wp-json"))));
        app.Run();
    }
}
