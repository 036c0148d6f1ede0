using System.Runtime.CompilerServices;

namespace Jetty_Mobile.Views.Common.Helpers;

/// <summary>
///     The source file path of the calling code, for error log entries (as SystemLog records it).
/// </summary>
public static class CurrentExecutionPath
{
    public static string GetPath([CallerFilePath] string sourceFilePath = "") => sourceFilePath;
}
