using System;
using Microsoft.Maui.Controls;
using Jetty_Mobile.Models.Checklists;

namespace Jetty_Mobile.Views.Checklists
{
    public partial class ChecklistTaskItemTemplate : DataTemplate
    {
        public ChecklistTaskItemTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tapping the name flips IsSelected on the row's ChecklistTaskModel; a sender that is not
        /// a View, or a BindingContext of another type, is ignored.
        /// </summary>
        private void OnNameTapped(object s, EventArgs e)
        {
            var view = s as View;
            if (view != null)
            {
                var item = view.BindingContext as ChecklistTaskModel;
                if (item != null)
                {
                    // toggle the backing property - the event will handle the rest
                    item.IsSelected = !item.IsSelected;
                }
            }
        }

        public delegate void IsSelectedChangedHandler(object sender, EventArgs args);

        private IsSelectedChangedHandler _isSelectedChanged;
        public event IsSelectedChangedHandler IsSelectedChanged
        {
            // Both accessors lock on lockThis, so concurrent subscribe and unsubscribe calls
            // cannot lose updates to the shared delegate.
            add { lock (lockThis) { _isSelectedChanged += value; } }
            remove { lock (lockThis) { _isSelectedChanged -= value; } }
        }
        private Object lockThis = new Object();

        /// <summary>
        /// Relays the checkbox change to IsSelectedChanged subscribers, passing the checkbox as
        /// sender and its event args unchanged.
        /// </summary>
        private void OnIsCheckedChanged(object s, Telerik.Maui.Controls.IsCheckedChangedEventArgs e)
        {
            // Nothing is raised when no handler is attached.
            if (_isSelectedChanged != null) { _isSelectedChanged(s, e); }
        }
    }
}
