/*
 * A data template built from compiled XAML that passes a delete tap on to the subscribers of its
 * DeleteTapped event, keeping the original sender and arguments.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Jetty_Mobile.Resources.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SwipeToDeleteTemplate : DataTemplate
{
    private DeleteTappedHandler _deleteTappedAction;

    public event DeleteTappedHandler DeleteTapped
    {
        add
        {
            // Add and remove both lock the same object, so two subscriptions made at the same time
            // can't overwrite each other's change to the combined delegate.
            lock (_lockThis)
            {
                _deleteTappedAction += value;
            }
        }
        remove
        {
            lock (_lockThis)
            {
                _deleteTappedAction -= value;
            }
        }
    }

    private object _lockThis = new();

    public delegate void DeleteTappedHandler(object sender, EventArgs args);

    public SwipeToDeleteTemplate()
    {
        InitializeComponent();
    }

    void OnDeleteItemTapped(object sender, EventArgs e)
    {
        // With no subscribers the delegate is null and the tap is ignored.
        if (_deleteTappedAction != null)
        {
            _deleteTappedAction(sender, e);
        }
    }
}
