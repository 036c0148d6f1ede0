/*
 * Content view that flips the bound category's selection when its name is tapped. It forwards the
 * checkbox's CheckedChanged events to IsSelectedChanged subscribers.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.Resources.Controls;

public partial class JettyCategoryCheckbox : ContentView
{
    public delegate void IsSelectedChangedHandler(object sender, EventArgs args);

    
    private IsSelectedChangedHandler _isSelectedChanged;

    /// <summary>
    /// Subscriptions are added and removed under lockThis, so callers on different threads don't
    /// overwrite each other's handlers.
    /// </summary>
    public event IsSelectedChangedHandler IsSelectedChanged
    {
        add
        {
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

    private object lockThis = new object();

    public JettyCategoryCheckbox()
    {
        InitializeComponent();
    }

    private void OnNameTapped(object s, EventArgs e)
    {
        // A tap is ignored unless the tapped view is bound to a CategoryModel.
        if (s is View view && view.BindingContext is CategoryModel category)
        {
            category.IsSelected = !category.IsSelected;
        }
    }

    private void OnIsCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // With no subscribers, the change is silently dropped.
        if (_isSelectedChanged != null)
        {
            _isSelectedChanged(sender, e);
        }
    }
}
