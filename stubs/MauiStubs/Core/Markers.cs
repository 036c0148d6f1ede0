// Stand-in for the Microsoft.Maui.Handlers and Microsoft.Maui.Platform namespaces (.NET MAUI): nothing renders here, so they only exist for the app's usings.
namespace Microsoft.Maui.Handlers
{
    internal static class HandlersMarker { }
}

namespace Microsoft.Maui.Platform
{
    internal static class PlatformMarker { }
}
