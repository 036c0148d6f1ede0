/*
 * Makes a data template for category items: tapping a name flips the bound category's selection,
 * and checkbox changes are passed on to IsSelectedChanged subscribers.
 */
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.Views.Inquiry;

public partial class InquiryCategoryItemTemplate : DataTemplate
{
    private IsSelectedChangedHandler _isSelectedChanged;
    public event IsSelectedChangedHandler IsSelectedChanged
    {
        // Subscribing and unsubscribing both lock on lockThis, so concurrent changes to the
        // handler list are applied one at a time.
        add { lock (lockThis) _isSelectedChanged += value; }
        remove { lock (lockThis) _isSelectedChanged -= value; }
    }
    private object lockThis = new();

    public InquiryCategoryItemTemplate()
	{
		InitializeComponent();
	}

    private void OnNameTapped(object s, EventArgs e)
    {
        if (s is View view && view.BindingContext is CategoryModel category)
        {
            category.IsSelected = !category.IsSelected;
        }
    }

    void OnIsCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // With no subscribers, the checkbox change is not passed on.
        if (_isSelectedChanged != null)
            _isSelectedChanged(sender, e);
    }

    public delegate void IsSelectedChangedHandler(object sender, EventArgs args);
}
