// Stand-in for the CommunityToolkit.Maui.Core event args (popup opened/closed, touch and long-press completed).
namespace CommunityToolkit.Maui.Core;

public class PopupOpenedEventArgs : EventArgs { }

public class PopupClosedEventArgs : EventArgs
{
    public PopupClosedEventArgs(object result, bool wasDismissedByTappingOutsideOfPopup)
    {
        Result = result;
        WasDismissedByTappingOutsideOfPopup = wasDismissedByTappingOutsideOfPopup;
    }

    public object Result { get; }
    public bool WasDismissedByTappingOutsideOfPopup { get; }
}

public class TouchGestureCompletedEventArgs : EventArgs
{
    public TouchGestureCompletedEventArgs(object touchCommandParameter) => TouchCommandParameter = touchCommandParameter;
    public object TouchCommandParameter { get; }
}

public class LongPressCompletedEventArgs : EventArgs
{
    public LongPressCompletedEventArgs(object longPressCommandParameter) => LongPressCommandParameter = longPressCommandParameter;
    public object LongPressCommandParameter { get; }
}
