using Telerik.Maui.Controls.Compatibility.DataControls;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.Resources.Controls;

/// <summary>
///     The app's list view: a RadListView that knows whether an item is swiped open, and closes a
///     swiped item by itself after a while unless the page cancels that (e.g. while it asks the user
///     to confirm the delete offered by the swipe content).
/// </summary>
public class JettyRadListView : RadListView
{
    /// <summary>
    /// Each new swipe restarts this countdown in full.
    /// </summary>
    private static readonly TimeSpan AutoUnswipeDelay = TimeSpan.FromSeconds(5);

    private IDispatcherTimer _autoUnswipeTimer;

    public JettyRadListView()
    {
        ItemSwipeCompleted += OnItemSwipeCompleted;
    }

    /// <summary>
    ///     True while an item is swiped open.
    /// </summary>
    public bool IsSwiped { get; private set; }

    /// <summary>
    ///     Keeps the swiped item open until EndItemSwipe is called.
    /// </summary>
    public void CancelAutoUnswipe()
    {
        _autoUnswipeTimer?.Stop();
    }

    public void EndItemSwipe() => EndItemSwipe(true);

    /// <summary>
    /// This hides the base method rather than overriding it. A call through a RadListView reference
    /// skips it and leaves IsSwiped true and the timer running.
    /// </summary>
    public new void EndItemSwipe(bool isAnimated)
    {
        CancelAutoUnswipe();
        IsSwiped = false;
        base.EndItemSwipe(isAnimated);
    }

    public void EndRefresh() => EndRefresh(true);

    private void OnItemSwipeCompleted(object sender, ItemSwipeCompletedEventArgs e)
    {
        IsSwiped = true;

        // The timer is created once, and the Tick handler is attached only here, so it never fires
        // twice.
        if (_autoUnswipeTimer == null)
        {
            _autoUnswipeTimer = Dispatcher.CreateTimer();
            _autoUnswipeTimer.Interval = AutoUnswipeDelay;
            _autoUnswipeTimer.IsRepeating = false;
            _autoUnswipeTimer.Tick += (s, args) => EndItemSwipe(true);
        }

        // Stopping before starting restarts the countdown, so a second swipe gets the full five
        // seconds.
        _autoUnswipeTimer.Stop();
        _autoUnswipeTimer.Start();
    }
}
