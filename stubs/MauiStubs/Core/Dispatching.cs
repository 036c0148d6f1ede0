// Stand-in for Microsoft.Maui.Dispatching (IDispatcher, Dispatcher, IDispatcherTimer, DispatcherExtensions) (.NET MAUI): routes work through MainThread.BeginInvokeOnMainThread.
using Microsoft.Maui.ApplicationModel;

namespace Microsoft.Maui.Dispatching;

public interface IDispatcher
{
    bool IsDispatchRequired { get; }
    bool Dispatch(Action action);
    bool DispatchDelayed(TimeSpan delay, Action action);
    IDispatcherTimer CreateTimer();
}

public interface IDispatcherTimer
{
    TimeSpan Interval { get; set; }
    bool IsRepeating { get; set; }
    bool IsRunning { get; }
    event EventHandler Tick;
    void Start();
    void Stop();
}

public sealed class Dispatcher : IDispatcher
{
    static readonly Dispatcher _shared = new();
    /// <summary>
    /// Every thread gets this one shared instance here, unlike MAUI, where a thread without a
    /// dispatcher gets null.
    /// </summary>
    public static IDispatcher GetForCurrentThread() => _shared;
    public bool IsDispatchRequired => !MainThread.IsMainThread;
    public bool Dispatch(Action action) { MainThread.BeginInvokeOnMainThread(action); return true; }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => MainThread.BeginInvokeOnMainThread(action), TaskScheduler.Default);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new DispatcherTimer();

    sealed class DispatcherTimer : IDispatcherTimer
    {
        Timer _timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            var t = new Timer(_ => MainThread.BeginInvokeOnMainThread(OnTick));
            _timer = t;
            t.Change(Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        void OnTick()
        {
            if (_timer == null) return;
            if (!IsRepeating) Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }

        public void Stop() { _timer?.Dispose(); _timer = null; }
    }
}

public static class DispatcherExtensions
{
    /// <summary>
    /// In these overloads the dispatcher argument is ignored and the work always goes through
    /// MainThread, whereas MAUI runs it on the given dispatcher.
    /// </summary>
    public static Task DispatchAsync(this IDispatcher dispatcher, Action action) =>
        MainThread.InvokeOnMainThreadAsync(action);

    public static Task<T> DispatchAsync<T>(this IDispatcher dispatcher, Func<T> func) =>
        MainThread.InvokeOnMainThreadAsync(func);

    public static Task DispatchAsync(this IDispatcher dispatcher, Func<Task> funcTask) =>
        MainThread.InvokeOnMainThreadAsync(funcTask);

    public static Task<T> DispatchAsync<T>(this IDispatcher dispatcher, Func<Task<T>> funcTask) =>
        MainThread.InvokeOnMainThreadAsync(funcTask);

    public static void StartTimer(this IDispatcher dispatcher, TimeSpan interval, Func<bool> callback)
    {
        var timer = dispatcher.CreateTimer();
        timer.Interval = interval;
        timer.IsRepeating = true;
        timer.Tick += (_, _) => { if (!callback()) timer.Stop(); };
        timer.Start();
    }
}
