// Stand-in for Microsoft.Maui.ApplicationModel.MainThread (.NET MAUI Essentials): runs on the host's UI loop (MainContext).
namespace Microsoft.Maui.ApplicationModel;

public static class MainThread
{
    // stand-in: the host's UI loop; null = every thread counts as the main thread and actions run inline.
    public static SynchronizationContext MainContext { get; set; }

    /// <summary>
    /// .NET MAUI checks for the platform's UI thread, but this compares only the current
    /// synchronization context. Code on the loop's thread that runs without MainContext installed
    /// therefore counts as off the main thread and gets posted.
    /// </summary>
    public static bool IsMainThread => MainContext == null || SynchronizationContext.Current == MainContext;

    public static void BeginInvokeOnMainThread(Action action)
    {
        if (IsMainThread)
            action();
        else
            MainContext.Post(_ => action(), null);
    }

    public static Task InvokeOnMainThreadAsync(Action action)
    {
        if (IsMainThread)
        {
            action();
            return Task.CompletedTask;
        }
        return InvokeOnMainThreadAsync(() => { action(); return true; });
    }

    public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
    {
        if (IsMainThread)
            return Task.FromResult(func());
        var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        MainContext.Post(_ =>
        {
            try { tcs.TrySetResult(func()); }
            catch (Exception ex) { tcs.TrySetException(ex); }
        }, null);
        return tcs.Task;
    }

    public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
    {
        if (IsMainThread)
            return funcTask();
        return InvokeOnMainThreadAsync(async () => { await funcTask(); return true; });
    }

    public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
    {
        if (IsMainThread)
            return funcTask();
        var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        MainContext.Post(async _ =>
        {
            try { tcs.TrySetResult(await funcTask()); }
            catch (Exception ex) { tcs.TrySetException(ex); }
        }, null);
        return tcs.Task;
    }

    public static Task<SynchronizationContext> GetMainThreadSynchronizationContextAsync()
        => Task.FromResult(MainContext ?? SynchronizationContext.Current);
}
