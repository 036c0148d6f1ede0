// Stand-in for Microsoft.Maui.Controls.BaseMenuItem / MenuItem / ToolbarItem / SwipeItem / GestureRecognizer / TapGestureRecognizer (.NET MAUI): commands and events; Send* helpers let the host tap them.
using System.Windows.Input;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

public abstract class BaseMenuItem : Element { }

public class MenuItem : BaseMenuItem
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem));
    public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(MenuItem));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem));
    public static readonly BindableProperty IsDestructiveProperty = BindableProperty.Create(nameof(IsDestructive), typeof(bool), typeof(MenuItem), false);
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MenuItem), true);

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public bool IsDestructive { get => (bool)GetValue(IsDestructiveProperty); set => SetValue(IsDestructiveProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

    public event EventHandler Clicked;

    protected virtual void OnClicked() => Clicked?.Invoke(this, EventArgs.Empty);

    // stand-in: lets the host act as the user (Clicked, then Command)
    public virtual void SendClicked()
    {
        if (!IsEnabled) return;
        OnClicked();
        Commands.Execute(Command, CommandParameter);
    }
}

public enum ToolbarItemOrder { Default, Primary, Secondary }

public class ToolbarItem : MenuItem
{
    public ToolbarItem() { }
    public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
    {
        Text = name;
        if (icon != null) IconImageSource = icon;
        if (activated != null) Clicked += (_, _) => activated();
        Order = order;
        Priority = priority;
    }

    public ToolbarItemOrder Order { get; set; }
    public int Priority { get; set; }
}

public class SwipeItem : MenuItem, ISwipeItem
{
    public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(SwipeItem));
    public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(SwipeItem), true);

    public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
    public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }

    public event EventHandler<EventArgs> Invoked;

    // stand-in: lets the host act as the user (Clicked, Command, then Invoked)
    public override void SendClicked()
    {
        if (!IsEnabled || !IsVisible) return;
        OnClicked();
        Commands.Execute(Command, CommandParameter);
        Invoked?.Invoke(this, EventArgs.Empty);
    }
}

public interface IGestureRecognizer { }

public class GestureRecognizer : Element, IGestureRecognizer { }

[Flags]
public enum ButtonsMask { Primary = 1, Secondary = 2 }

public class TapGestureRecognizer : GestureRecognizer
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));
    public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);
    public static readonly BindableProperty ButtonsProperty = BindableProperty.Create(nameof(Buttons), typeof(ButtonsMask), typeof(TapGestureRecognizer), ButtonsMask.Primary);

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
    public ButtonsMask Buttons { get => (ButtonsMask)GetValue(ButtonsProperty); set => SetValue(ButtonsProperty, value); }

    public event EventHandler<TappedEventArgs> Tapped;

    // stand-in: lets the host act as the user (Command, then Tapped with the CommandParameter)
    public void SendTapped(View sender)
    {
        if (sender != null && !sender.IsEnabled) return;
        Commands.Execute(Command, CommandParameter);
        Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
    }
}

public class TappedEventArgs : EventArgs
{
    public TappedEventArgs(object parameter) { Parameter = parameter; }
    public object Parameter { get; }
    /// <summary>
    /// Always Primary in this stub, even when the recognizer's Buttons includes Secondary; in MAUI
    /// it names the button that made the tap.
    /// </summary>
    public ButtonsMask Buttons => ButtonsMask.Primary;
    /// <summary>
    /// Always null in this stub, whereas MAUI gives the tap position relative to the element when
    /// the platform reports one.
    /// </summary>
    public Point? GetPosition(Element relativeTo) => null;
}
