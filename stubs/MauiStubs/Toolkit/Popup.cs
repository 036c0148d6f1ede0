// Stand-in for CommunityToolkit.Maui.Views.Popup (v1 API: Popup : Element): content and result, Opened/Closed events; nothing is shown.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Views;

[ContentProperty(nameof(Content))]
public class Popup : Element
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(Popup),
        propertyChanged: (b, o, n) => ((Popup)b).OnContentChanged((View)o, (View)n));
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Popup), Colors.White);
    public static readonly BindableProperty CanBeDismissedByTappingOutsideOfPopupProperty =
        BindableProperty.Create(nameof(CanBeDismissedByTappingOutsideOfPopup), typeof(bool), typeof(Popup), true);

    private TaskCompletionSource<object> _result = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public event EventHandler<PopupOpenedEventArgs> Opened;
    public event EventHandler<PopupClosedEventArgs> Closed;

    public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    public bool CanBeDismissedByTappingOutsideOfPopup { get => (bool)GetValue(CanBeDismissedByTappingOutsideOfPopupProperty); set => SetValue(CanBeDismissedByTappingOutsideOfPopupProperty, value); }
    public Size Size { get; set; }
    public Task<object> Result => _result.Task;

    // stand-in: whether the popup is open (between SendOpened and Close)
    public bool IsOpen { get; private set; }

    public void Close(object result = null) => _ = CloseAsync(result);

    /// <summary>
    /// Unlike the toolkit, where closing goes through the platform handler that dismisses the
    /// native popup, this only completes Result and raises Closed, synchronously, and then returns
    /// an already finished task.
    /// </summary>
    public Task CloseAsync(object result = null, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        Dismiss(result, false);
        return Task.CompletedTask;
    }

    // stand-in: the popup is shown (raises Opened)
    public void SendOpened()
    {
        if (_result.Task.IsCompleted)
            _result = new(TaskCreationOptions.RunContinuationsAsynchronously);
        IsOpen = true;
        Opened?.Invoke(this, new PopupOpenedEventArgs());
    }

    // stand-in: lets the host act as the user (a tap outside the popup)
    public void SendTappedOutside()
    {
        if (CanBeDismissedByTappingOutsideOfPopup)
            Dismiss(null, true);
    }

    private void Dismiss(object result, bool byTappingOutside)
    {
        IsOpen = false;
        _result.TrySetResult(result);
        Closed?.Invoke(this, new PopupClosedEventArgs(result, byTappingOutside));
    }

    private void OnContentChanged(View oldContent, View newContent)
    {
        RemoveLogicalChild(oldContent);
        AddLogicalChild(newContent);
    }
}
