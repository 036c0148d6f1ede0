// Stand-in for Microsoft.Maui.Controls single-content views (Compatibility.Layout, TemplatedView, ContentView, Frame, ScrollView, Border, SwipeView/SwipeItems) (.NET MAUI): content as a logical child, no rendering.
using System.Collections;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.Compatibility
{
    /// <summary>
    /// Single-content views here keep their content, and the default SwipeItems, as logical
    /// children and draw nothing. Scrolling and swiping only record state or do nothing, so no
    /// platform ever moves, animates or reveals anything.
    /// </summary>
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }

        /// <summary>Keeps one content view as a logical child (used by the single-content layouts).</summary>
        internal static void SwapChild(Element owner, object oldValue, object newValue)
        {
            if (oldValue is BindableObject o) owner.RemoveLogicalChild(o);
            if (newValue is BindableObject n) owner.AddLogicalChild(n);
        }

        internal static void SwapNonVisualChild(Element owner, object oldValue, object newValue)
        {
            if (oldValue is BindableObject o) owner.RemoveLogicalChild(o);
            if (newValue is BindableObject n) owner.AddLogicalChild(n, visual: false);
        }
    }
}

namespace Microsoft.Maui.Controls
{
    public class TemplatedView : Compatibility.Layout { }

    [ContentProperty(nameof(Content))]
    public class ContentView : TemplatedView
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
            propertyChanged: (b, o, n) => Compatibility.Layout.SwapChild((Element)b, o, n));
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame));
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);
        public Frame() { Padding = new Thickness(20); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    [ContentProperty(nameof(Content))]
    public class ScrollView : Compatibility.Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null,
            propertyChanged: (b, o, n) => Compatibility.Layout.SwapChild((Element)b, o, n));
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public double ScrollX { get; private set; }
        public double ScrollY { get; private set; }
        public event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// Sets ScrollX and ScrollY at once, raises Scrolled and returns a finished task, ignoring
        /// animated. .NET MAUI instead asks the platform to scroll, animating when asked, and its
        /// task ends only when the platform is done.
        /// </summary>
        public Task ScrollToAsync(double x, double y, bool animated)
        {
            ScrollX = x; ScrollY = y;
            Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing and returns a finished task, unlike .NET MAUI, which scrolls until the
        /// element sits at the given position.
        /// </summary>
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated) => Task.CompletedTask;
    }

    public enum ScrollToPosition { MakeVisible, Start, Center, End }

    public class ScrolledEventArgs : EventArgs
    {
        public ScrolledEventArgs(double x, double y) { ScrollX = x; ScrollY = y; }
        public double ScrollX { get; }
        public double ScrollY { get; }
    }

    [ContentProperty(nameof(Content))]
    public class Border : View
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(Border), null,
            propertyChanged: (b, o, n) => Compatibility.Layout.SwapChild((Element)b, o, n));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Border), default(Thickness));
        public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(Border), null);
        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(Border), 1d);
        public static readonly BindableProperty StrokeShapeProperty = BindableProperty.Create(nameof(StrokeShape), typeof(IShape), typeof(Border), null);
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
        public IShape StrokeShape { get => (IShape)GetValue(StrokeShapeProperty); set => SetValue(StrokeShapeProperty, value); }
    }

    public class SwipeView : ContentView
    {
        public static readonly BindableProperty LeftItemsProperty = ItemsProperty(nameof(LeftItems));
        public static readonly BindableProperty RightItemsProperty = ItemsProperty(nameof(RightItems));
        public static readonly BindableProperty TopItemsProperty = ItemsProperty(nameof(TopItems));
        public static readonly BindableProperty BottomItemsProperty = ItemsProperty(nameof(BottomItems));

        static BindableProperty ItemsProperty(string name) => BindableProperty.Create(name, typeof(SwipeItems), typeof(SwipeView), null,
            propertyChanged: (b, o, n) => Compatibility.Layout.SwapChild((Element)b, o, n),
            defaultValueCreator: b => { var items = new SwipeItems(); ((Element)b).AddLogicalChild(items); return items; });

        public SwipeItems LeftItems { get => (SwipeItems)GetValue(LeftItemsProperty); set => SetValue(LeftItemsProperty, value); }
        public SwipeItems RightItems { get => (SwipeItems)GetValue(RightItemsProperty); set => SetValue(RightItemsProperty, value); }
        public SwipeItems TopItems { get => (SwipeItems)GetValue(TopItemsProperty); set => SetValue(TopItemsProperty, value); }
        public SwipeItems BottomItems { get => (SwipeItems)GetValue(BottomItemsProperty); set => SetValue(BottomItemsProperty, value); }

        /// <summary>
        /// Nothing in this stub raises SwipeStarted or SwipeEnded. .NET MAUI raises them as the
        /// user swipes.
        /// </summary>
        public event EventHandler<EventArgs> SwipeStarted;
        public event EventHandler<EventArgs> SwipeEnded;
        /// <summary>
        /// Open and Close have empty bodies here, so no swipe items are revealed or hidden, unlike
        /// .NET MAUI.
        /// </summary>
        public void Open(OpenSwipeItem openSwipeItem, bool animated = true) { }
        public void Close(bool animated = true) { }

        internal override IEnumerable<Element> VisualChildren => base.VisualChildren.OrderBy(c => c is SwipeItems ? 1 : 0);
    }

    public enum OpenSwipeItem { LeftItems, TopItems, RightItems, BottomItems }
    public enum SwipeMode { Reveal, Execute }
    public enum SwipeBehaviorOnInvoked { Auto, Close, RemainOpen }

    public interface ISwipeItem { }

    [ContentProperty(nameof(Items))]
    public class SwipeItems : Element, IList<ISwipeItem>
    {
        readonly ElementCollection<ISwipeItem> _items;
        public SwipeItems() { _items = new ElementCollection<ISwipeItem>(this, visual: true); }
        public SwipeItems(IEnumerable<ISwipeItem> swipeItems) : this() { foreach (var i in swipeItems) _items.Add(i); }

        public SwipeMode Mode { get; set; }
        public SwipeBehaviorOnInvoked SwipeBehaviorOnInvoked { get; set; }
        public IList<ISwipeItem> Items => _items;
        internal override IEnumerable<Element> VisualChildren => _items.OfType<Element>();

        public ISwipeItem this[int index] { get => _items[index]; set => _items[index] = value; }
        public int Count => _items.Count;
        public bool IsReadOnly => false;
        public void Add(ISwipeItem item) => _items.Add(item);
        public void Clear() => _items.Clear();
        public bool Contains(ISwipeItem item) => _items.Contains(item);
        public void CopyTo(ISwipeItem[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
        public int IndexOf(ISwipeItem item) => _items.IndexOf(item);
        public void Insert(int index, ISwipeItem item) => _items.Insert(index, item);
        public bool Remove(ISwipeItem item) => _items.Remove(item);
        public void RemoveAt(int index) => _items.RemoveAt(index);
        public IEnumerator<ISwipeItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
