// Stand-in for CommunityToolkit.Maui.Behaviors.TouchBehavior: raises LongPressCompleted (sender: the view it is attached to) when the host presses and holds that view.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors;

public class TouchBehavior : Behavior
{
    public event EventHandler<LongPressCompletedEventArgs> LongPressCompleted;

    public void SendLongPressCompleted() => LongPressCompleted?.Invoke(Parent, new LongPressCompletedEventArgs(null));
}
