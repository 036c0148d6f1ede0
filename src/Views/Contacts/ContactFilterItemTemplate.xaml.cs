/*
 * Provides the row template for contact filter lists. When a checkbox changes, its value is
 * written to whichever tag, subscription or group model is bound to it, and then IsSelectedChanged
 * is raised. The event is backed by a private delegate field, and subscribers are added and
 * removed under a lock.
 */
using Jetty_Mobile.Models.Contacts;
using Jetty_Mobile.Resources.Controls;
using Telerik.Maui.Controls;

namespace Jetty_Mobile.Views.Contacts;

public partial class ContactFilterItemTemplate : DataTemplate
{
    public ContactFilterItemTemplate()
    {
        InitializeComponent();
    }

    private void OnNameTapped(object s, EventArgs e)
    {
    }

    /// <summary>
    /// Without a subscriber this handler does nothing, so the bound model's IsSelected is updated
    /// only while someone listens to IsSelectedChanged.
    /// </summary>
    private void OnIsCheckedChanged(object s, CheckedChangedEventArgs e)
    {
        if(_isSelectedChanged != null)
        {
            if(s is RadCheckBox cb)
            {
                if(cb.BindingContext is ContactTagModel tag)
                {
                    tag.IsSelected = e.Value;
                }
                else
                if (cb.BindingContext is ContactSubscriptionModel subscription)
                {
                    subscription.IsSelected = e.Value;
                }
                else
                if (cb.BindingContext is ContactGroupModel group)
                {
                    group.IsSelected = e.Value;
                }
            }

            // This runs even when the sender is not a RadCheckBox or its binding context matches
            // none of the three model types.
            _isSelectedChanged(s, e);
        }
    }

    public delegate void IsSelectedChangedHandler(object sender, EventArgs args);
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

    /// <summary>
    /// This field serves only as the lock for changes to the subscriber list.
    /// </summary>
    private object lockThis = new object();
    private ContactFilterItemTemplate.IsSelectedChangedHandler? _isSelectedChanged;
}
