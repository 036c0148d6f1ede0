namespace Jetty_Mobile.Resources.Controls;

using CommunityToolkit.Mvvm.Messaging;
using Helpers.AppMessaging.Messages.Common;
using Helpers.Constants;

#if ANDROID
using Android.Views;
#endif

public partial class JettySearchBar : Border
{
    public delegate void AutoSearchHandler(object sender, EventArgs args);
    object lockThis = new object();
    private const string _fontsizeVal = "22";
    private KeyboardHiddenNotification _keyboardHidden = new KeyboardHiddenNotification();
    CancellationTokenSource _searchTokenSource = null;
    AutoSearchHandler _autoSearchHandler = null;

    public static readonly BindableProperty SearchTextProperty = BindableProperty.Create("SearchText", typeof(string), typeof(JettySearchBar), default(string), BindingMode.TwoWay);
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(string), typeof(JettySearchBar), _fontsizeVal, BindingMode.TwoWay);

    public string SearchText
    {
        get => (string)GetValue(SearchTextProperty);
        set => SetValue(SearchTextProperty, value);
    }
    
    public string FontSize
    {
        get => (string)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    public event AutoSearchHandler AutoSearchAction
    {
        add
        {
            lock (lockThis)
            {
                _autoSearchHandler += value;
            }
        }

        remove
        {
            lock (lockThis)
            {
                _autoSearchHandler -= value;
            }
        }
    }

    public JettySearchBar()
	{
#if ANDROID
        Microsoft.Maui.Handlers.SearchBarHandler.Mapper.AppendToMapping(nameof(JettySearchBar), (handler, view) =>
        {
            var layout = (handler.PlatformView as Android.Widget.LinearLayout).GetChildAt(0) as Android.Widget.LinearLayout;
            layout = layout.GetChildAt(2) as Android.Widget.LinearLayout;
            layout = layout.GetChildAt(1) as Android.Widget.LinearLayout;
            layout.Background = null;
        });
#endif
        InitializeComponent();
    }

	private async void OnSearchButtonPressed(object sender, EventArgs e)
	{
        if (_searchTokenSource != null)
        {
            _searchTokenSource.Cancel();
            _searchTokenSource = null;
        }

        if (_autoSearchHandler is not null)
        {
            _autoSearchHandler(sender, e);
        }

        if (AutoSearchBar.IsSoftInputShowing())
        {
            await AutoSearchBar.HideSoftInputAsync(CancellationToken.None);
        }

        App.Messenger.Send(_keyboardHidden, this);
    }

    private void OnSearchBarUnfocused(object sender, FocusEventArgs e)
    {
        if (_searchTokenSource != null)
        {
            _searchTokenSource.Cancel();
            _searchTokenSource = null;
        }
    }

    private async void OnSearchBarTextChanged(object sender, TextChangedEventArgs e)
    {
        var newValue = e.NewTextValue ?? string.Empty;

        // empty text
        if (newValue == "")
        {
            if (_searchTokenSource != null)
            {
                _searchTokenSource.Cancel();
                _searchTokenSource = null;
            }

            if (_autoSearchHandler is not null)
            {
                _autoSearchHandler(sender, e);
            }

            if (AutoSearchBar.IsSoftInputShowing())
            {
                await AutoSearchBar.HideSoftInputAsync(CancellationToken.None);
            }

            App.Messenger.Send(_keyboardHidden, this);
        }
    }
}
