// Stand-in for the phone's UI thread: a single-threaded synchronization context that the host pumps until the app is idle.
using System.Collections.Concurrent;

namespace PhoneHost;

public sealed class MainLoop : SynchronizationContext
{
    private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new();
    private int _pendingOperations;
    private readonly int _threadId = Environment.CurrentManagedThreadId;

    public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

    public override void Send(SendOrPostCallback d, object state)
    {
        if (Environment.CurrentManagedThreadId == _threadId)
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        Post(s => { try { d(s); } finally { done.Set(); } }, state);
        done.Wait();
    }

    public override void OperationStarted() => Interlocked.Increment(ref _pendingOperations);

    public override void OperationCompleted() => Interlocked.Decrement(ref _pendingOperations);

    public override SynchronizationContext CreateCopy() => this;

    // Runs the action on this loop, then pumps posted work until nothing is queued, no async void
    // operation is pending (or the app waits for the user) and the app stayed quiet for a moment (or the timeout passes).
    public void Run(Action action, TimeSpan timeout, Func<bool> waitingForUser = null)
    {
        var previous = Current;
        SetSynchronizationContext(this);
        try
        {
            Invoke(action);
            var deadline = DateTime.UtcNow + timeout;
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < deadline)
            {
                if (_queue.TryTake(out var item, 20))
                {
                    Invoke(() => item.Callback(item.State));
                    quietSince = DateTime.UtcNow;
                }
                else if (Volatile.Read(ref _pendingOperations) <= 0 && DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(150))
                    break;
                // the app awaits the user's answer to an alert or popup: stop once it stayed quiet a while
                else if (waitingForUser?.Invoke() == true && DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(1500))
                    break;
            }
        }
        finally
        {
            SetSynchronizationContext(previous);
        }
    }

    private static void Invoke(Action action)
    {
        try
        {
            action();
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"[app exception] {ex}");
        }
    }
}
