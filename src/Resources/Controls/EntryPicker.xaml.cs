/*
 * Shows a content view that displays either its entered text or a placeholder, and passes taps on
 * to subscribers unless it is read-only. EntryTextIsVisible and PlaceholderIsVisible are computed
 * from EntryText rather than stored. When a watched element reports a change to its Text property,
 * change notifications are raised for both flags so that their bindings refresh. Tap subscribers
 * are added and removed under a lock and are called from the grid tap handler.
 */
using System.ComponentModel;

namespace Jetty_Mobile.Resources.Controls;

public partial class EntryPicker : ContentView
{
    private TappedHandler _tappedAction;

    public delegate void TappedHandler(object sender, EventArgs args);

    public static readonly BindableProperty IsReadOnlyProperty =
    BindableProperty.Create("IsReadOnly", typeof(bool), typeof(EntryPicker), false, BindingMode.TwoWay);

    public bool IsReadOnly
    {
        get { return (bool)GetValue(IsReadOnlyProperty); }
        set { SetValue(IsReadOnlyProperty, value); }
    }

    public static readonly BindableProperty EntryTextProperty =
        BindableProperty.Create("EntryText", typeof(string), typeof(EntryPicker), null, BindingMode.TwoWay);

    /// <summary>
    /// True only for a non-null, non-empty string, so null and "" both hide the text and show the
    /// placeholder.
    /// </summary>
    public bool EntryTextIsVisible => EntryText != null && EntryText.Length > 0;
    public string EntryText
    {
        get { return (string)GetValue(EntryTextProperty); }
        set { SetValue(EntryTextProperty, value); }
    }

    public static readonly BindableProperty PlaceholderTextProperty =
        BindableProperty.Create("PlaceholderText", typeof(string), typeof(EntryPicker), null, BindingMode.TwoWay);

    public bool PlaceholderIsVisible => !EntryTextIsVisible;

    public string PlaceholderText
    {
        get { return (string)GetValue(PlaceholderTextProperty); }
        set { SetValue(PlaceholderTextProperty, value); }
    }
    public event TappedHandler TappedAction
    {
        add { lock (lockThis) { _tappedAction += value; } }
        remove { lock (lockThis) { _tappedAction -= value; } }
    }
    private object lockThis = new object();

    public EntryPicker() => InitializeComponent();

    /// <summary>
    /// Taps do nothing while IsReadOnly is true, or when no handler is subscribed.
    /// </summary>
    void OnGridTapped(object s, EventArgs a)
    {
        if (!IsReadOnly)
        {
            if (_tappedAction != null)
            {
                _tappedAction(this, a);
            }
        }
    }

    /// <summary>
    /// The two visibility flags are plain computed properties, not bindable ones, so they are
    /// announced here by name whenever Text changes.
    /// </summary>
    void OnEntryTextPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == Label.TextProperty.PropertyName)
        {
            OnPropertyChanged("EntryTextIsVisible");
            OnPropertyChanged("PlaceholderIsVisible");
        }
    }
}
