// Stand-in for Microsoft.Maui.Controls.VisualElement / View / LayoutOptions (.NET MAUI): the common visual properties as plain values, focus/size/loaded events, gesture recognizers and behaviors.
using System.ComponentModel;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

/// <summary>
/// Keeps the shared visual properties as bindable values with no layout or drawing. Size, load
/// state and focus change only through the calls in this class, which update the stored state
/// before raising the matching events.
/// </summary>
public class VisualElement : NavigableElement, IView
{
    public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement));
    public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(VisualElement));
    public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
    public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
    public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
    public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
    public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
    public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
    public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
    public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
    public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
    public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
    public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
    public static readonly BindableProperty MaximumWidthRequestProperty = BindableProperty.Create(nameof(MaximumWidthRequest), typeof(double), typeof(VisualElement), double.PositiveInfinity);
    public static readonly BindableProperty MaximumHeightRequestProperty = BindableProperty.Create(nameof(MaximumHeightRequest), typeof(double), typeof(VisualElement), double.PositiveInfinity);
    public static readonly BindableProperty FlowDirectionProperty = BindableProperty.Create(nameof(FlowDirection), typeof(FlowDirection), typeof(VisualElement), FlowDirection.MatchParent);
    public static readonly BindableProperty ZIndexProperty = BindableProperty.Create(nameof(ZIndex), typeof(int), typeof(VisualElement), 0);
    public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);

    ResourceDictionary _resources;
    bool _loaded;

    public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
    public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
    public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
    public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
    public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
    public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
    public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
    public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
    public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
    public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
    public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
    public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
    public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
    public double MaximumWidthRequest { get => (double)GetValue(MaximumWidthRequestProperty); set => SetValue(MaximumWidthRequestProperty, value); }
    public double MaximumHeightRequest { get => (double)GetValue(MaximumHeightRequestProperty); set => SetValue(MaximumHeightRequestProperty, value); }
    public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }
    public int ZIndex { get => (int)GetValue(ZIndexProperty); set => SetValue(ZIndexProperty, value); }
    public bool IsFocused => (bool)GetValue(IsFocusedProperty);
    public bool IsLoaded => _loaded;

    public double Width { get; private set; } = -1;
    public double Height { get; private set; } = -1;
    /// <summary>
    /// Position is always 0,0 here, and Bounds carries only the allocated size; in MAUI the layout
    /// pass sets X and Y.
    /// </summary>
    public double X => 0;
    public double Y => 0;
    public Rect Bounds => new(0, 0, Width, Height);

    public ResourceDictionary Resources { get => _resources ??= new ResourceDictionary(); set => _resources = value; }

    public Window Window
    {
        get
        {
            for (Element e = this; e != null; e = e.Parent)
                if (e is Page p && p.OwnerWindow != null) return p.OwnerWindow;
            // When no page in the parent chain has a window, this stub falls back to the
            // application's first window; in MAUI an element that is not attached to a window
            // gives null.
            var app = Application.Current;
            return app != null && app.Windows.Count > 0 ? app.Windows[0] : null;
        }
    }

    public event EventHandler<FocusEventArgs> Focused;
    public event EventHandler<FocusEventArgs> Unfocused;
    public event EventHandler SizeChanged;
    public event EventHandler Loaded;
    public event EventHandler Unloaded;

    /// <summary>
    /// Focus always succeeds in this stub, even for a hidden or disabled element, and no other
    /// element loses focus; in MAUI the platform handles the request, and Focus can return false.
    /// </summary>
    public bool Focus()
    {
        if (IsFocused) return true;
        SetValue(IsFocusedProperty, true);
        Focused?.Invoke(this, new FocusEventArgs(this, true));
        return true;
    }

    public void Unfocus()
    {
        if (!IsFocused) return;
        SetValue(IsFocusedProperty, false);
        Unfocused?.Invoke(this, new FocusEventArgs(this, false));
    }

    protected virtual void OnSizeAllocated(double width, double height) { }

    // stand-in: lets the host give the element a size (sets Width/Height, calls OnSizeAllocated, raises SizeChanged)
    public void SendSizeAllocated(double width, double height)
    {
        bool changed = width != Width || height != Height;
        Width = width;
        Height = height;
        if (changed) { OnPropertyChanged(nameof(Width)); OnPropertyChanged(nameof(Height)); }
        OnSizeAllocated(width, height);
        if (changed) SizeChanged?.Invoke(this, EventArgs.Empty);
    }

    // stand-in: raises Loaded once (pages raise it for their whole tree when they first appear)
    public void SendLoaded()
    {
        if (_loaded) return;
        _loaded = true;
        Loaded?.Invoke(this, EventArgs.Empty);
    }

    // stand-in: raises Unloaded
    public void SendUnloaded()
    {
        if (!_loaded) return;
        _loaded = false;
        Unloaded?.Invoke(this, EventArgs.Empty);
    }
}

public class FocusEventArgs : EventArgs
{
    public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
    public VisualElement VisualElement { get; }
    public bool IsFocused { get; }
}

public class View : VisualElement
{
    public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
    public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
    public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

    IList<IGestureRecognizer> _gestureRecognizers;

    public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
    public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
    public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }

    public IList<IGestureRecognizer> GestureRecognizers => _gestureRecognizers ??= new ElementCollection<IGestureRecognizer>(this, visual: false);

    /// <summary>
    /// Behaviors join the view's children here and so pick up its BindingContext; in MAUI a
    /// behavior does not inherit the BindingContext of the view it is attached to.
    /// </summary>
    IList<Behavior> _behaviors;
    public IList<Behavior> Behaviors => _behaviors ??= new ElementCollection<Behavior>(this, visual: false);
}

// A behavior attached to a view (View.Behaviors): a child of the view, so it shares its BindingContext.
public class Behavior : Element { }

public enum LayoutAlignment { Start, Center, End, Fill }

[TypeConverter(typeof(LayoutOptionsConverter))]
public struct LayoutOptions : IEquatable<LayoutOptions>
{
    public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
    public LayoutAlignment Alignment { get; set; }
    public bool Expands { get; set; }

    public static readonly LayoutOptions Start = new(LayoutAlignment.Start, false);
    public static readonly LayoutOptions Center = new(LayoutAlignment.Center, false);
    public static readonly LayoutOptions End = new(LayoutAlignment.End, false);
    public static readonly LayoutOptions Fill = new(LayoutAlignment.Fill, false);
    public static readonly LayoutOptions StartAndExpand = new(LayoutAlignment.Start, true);
    public static readonly LayoutOptions CenterAndExpand = new(LayoutAlignment.Center, true);
    public static readonly LayoutOptions EndAndExpand = new(LayoutAlignment.End, true);
    public static readonly LayoutOptions FillAndExpand = new(LayoutAlignment.Fill, true);

    public bool Equals(LayoutOptions o) => Alignment == o.Alignment && Expands == o.Expands;
    public override bool Equals(object obj) => obj is LayoutOptions o && Equals(o);
    public override int GetHashCode() => HashCode.Combine(Alignment, Expands);
    public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
}
