// Stand-in for Microsoft.Maui.Hosting (MauiApp, MauiAppBuilder, fonts and handler registration) (.NET MAUI): a real ServiceCollection, fonts and handlers are only recorded.
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui.Hosting;

public sealed class MauiApp : IDisposable
{
    internal MauiApp(IServiceProvider services) { Services = services; }
    public IServiceProvider Services { get; }
    /// <summary>
    /// useDefaults is ignored, so the builder starts with only the font and handler collections
    /// registered. .NET MAUI uses it to register its default services and handlers.
    /// </summary>
    public static MauiAppBuilder CreateBuilder(bool useDefaults = true) => new();
    public void Dispose() => (Services as IDisposable)?.Dispose();
}

public sealed class MauiAppBuilder
{
    internal MauiAppBuilder() { Services.AddSingleton<IFontCollection>(Fonts); Services.AddSingleton<IMauiHandlersCollection>(Handlers); }
    public IServiceCollection Services { get; } = new ServiceCollection();
    // stand-in: what ConfigureFonts / ConfigureMauiHandlers recorded
    public FontCollection Fonts { get; } = new();
    public MauiHandlersCollection Handlers { get; } = new();
    public MauiApp Build() => new(Services.BuildServiceProvider());
}

public interface IFontCollection
{
    IFontCollection AddFont(string filename, string alias = null);
}

public sealed class FontCollection : List<(string Filename, string Alias)>, IFontCollection
{
    public IFontCollection AddFont(string filename, string alias = null) { Add((filename, alias)); return this; }
}

public interface IMauiHandlersCollection
{
    IDictionary<Type, Type> Registered { get; }
}

public sealed class MauiHandlersCollection : IMauiHandlersCollection
{
    public IDictionary<Type, Type> Registered { get; } = new Dictionary<Type, Type>();
}

public static class MauiHandlersCollectionExtensions
{
    public static IMauiHandlersCollection AddHandler<TType, TTypeRender>(this IMauiHandlersCollection handlersCollection)
    {
        handlersCollection.Registered[typeof(TType)] = typeof(TTypeRender);
        return handlersCollection;
    }

    public static IMauiHandlersCollection AddHandler(this IMauiHandlersCollection handlersCollection, Type viewType, Type handlerType)
    {
        handlersCollection.Registered[viewType] = handlerType;
        return handlersCollection;
    }
}

public static class FontsMauiAppBuilderExtensions
{
    public static MauiAppBuilder ConfigureFonts(this MauiAppBuilder builder, Action<IFontCollection> configureDelegate)
    {
        configureDelegate?.Invoke(builder.Fonts);
        return builder;
    }
}

public static class HandlerMauiAppBuilderExtensions
{
    public static MauiAppBuilder ConfigureMauiHandlers(this MauiAppBuilder builder, Action<IMauiHandlersCollection> configureDelegate)
    {
        configureDelegate?.Invoke(builder.Handlers);
        return builder;
    }
}
