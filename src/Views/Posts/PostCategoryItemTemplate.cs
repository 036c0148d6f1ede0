/*
 * Toggles the bound CategoryModel's IsSelected when a name is tapped and relays checkbox
 * CheckedChanged events to IsSelectedChanged subscribers, whose add and remove are serialized on a
 * lock.
 */
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.Views.Posts;

public partial class PostCategoryItemTemplate : DataTemplate
{
    #region Events
    public event IsSelectedChangedHandler IsSelectedChanged
    {
        // Subscription changes take lockThis so concurrent add and remove calls cannot overwrite
        // each other.
        add { lock(lockThis) { _isSelectedChanged += value; } }
        remove { lock (lockThis) { _isSelectedChanged -=value;} }
    }
    #endregion

    #region Locals
    private IsSelectedChangedHandler _isSelectedChanged;
    private object lockThis = new();
    #endregion

    public PostCategoryItemTemplate()
    {
        InitializeComponent();
    }

    #region Event Handlers
    private void OnNameTapped(object s, EventArgs e)
    {
        if(s is View view)
        {
            if(view.BindingContext is CategoryModel item)
            {
                // Flips the current value, so repeated taps alternate between selected and
                // unselected.
                item.IsSelected = !item.IsSelected;
            }
        }
    }
    private void OnIsCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // With no subscribers the checkbox change is dropped.
        if(_isSelectedChanged != null)
        {
            _isSelectedChanged(sender, e);
        }
    }
    #endregion

    #region Delegates
    public delegate void IsSelectedChangedHandler(object sender, EventArgs args);
    #endregion
}
