/*
 * Acts as a list item for an external approver: tapping the name flips the bound approval's
 * status, and checkbox changes are passed on to subscribers through an event whose handler list is
 * guarded by a lock.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Models.Posts;

namespace Jetty_Mobile.Views.Posts;

public partial class PostExternalApproverItemTemplate : ContentView
{
    public delegate void IsSelectedChangedHandler(object sender, EventArgs args);

    public event IsSelectedChangedHandler IsSelectedChanged
    {
        add
        {
            // The lock keeps concurrent subscribes and unsubscribes from overwriting each other's
            // handler list.
            lock (lockThis)
            {
                _isSelectedChanged += value;
            }
        }
        remove
        {
            lock (lockThis)
            {
                _isSelectedChanged -= value;
            }
        }
    }

    private IsSelectedChangedHandler _isSelectedChanged;
    private readonly object lockThis = new();

    public PostExternalApproverItemTemplate()
    {
        InitializeComponent();
    }

    private void OnNameTapped(object s, EventArgs e)
    {
        var l = s as View;
        if (l == null) return;

        // Any other binding context is ignored.
        var approval = l.BindingContext as PostExternalApproval;

        if (approval != null)
            approval.status = !approval.status;
    }

    private void OnIsCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // The checkbox, not this view, is passed on as sender.
        _isSelectedChanged?.Invoke(sender, e);
    }
}
