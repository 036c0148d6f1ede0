// Stand-in for Microsoft.Maui.Controls layouts (Layout, Grid + definitions, StackLayout family, AbsoluteLayout, FlexLayout) (.NET MAUI): children and attached properties stored, no measuring.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Microsoft.Maui.Controls;

[ContentProperty(nameof(Children))]
public abstract class Layout : View, IList<IView>
{
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
    public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
    public static readonly BindableProperty CascadeInputTransparentProperty = BindableProperty.Create(nameof(CascadeInputTransparent), typeof(bool), typeof(Layout), true);

    readonly ElementCollection<IView> _children;

    protected Layout() { _children = new ElementCollection<IView>(this, visual: true); }

    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
    public bool CascadeInputTransparent { get => (bool)GetValue(CascadeInputTransparentProperty); set => SetValue(CascadeInputTransparentProperty, value); }

    public IList<IView> Children => _children;
    internal override IEnumerable<Element> VisualChildren => _children.OfType<Element>();

    public IView this[int index] { get => _children[index]; set => _children[index] = value; }
    public int Count => _children.Count;
    public bool IsReadOnly => false;
    public void Add(IView child) => _children.Add(child);
    public void Clear() => _children.Clear();
    public bool Contains(IView item) => _children.Contains(item);
    public void CopyTo(IView[] array, int arrayIndex) => _children.CopyTo(array, arrayIndex);
    public int IndexOf(IView item) => _children.IndexOf(item);
    public void Insert(int index, IView child) => _children.Insert(index, child);
    public bool Remove(IView child) => _children.Remove(child);
    public void RemoveAt(int index) => _children.RemoveAt(index);
    public IEnumerator<IView> GetEnumerator() => _children.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public abstract class StackBase : Layout
{
    public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackBase), 0d);
    public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
}

public enum StackOrientation { Vertical, Horizontal }

public class StackLayout : StackBase
{
    public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
    public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
}

public class VerticalStackLayout : StackBase { }
public class HorizontalStackLayout : StackBase { }

public class Grid : Layout
{
    public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0, validateValue: (_, v) => (int)v >= 0);
    public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0, validateValue: (_, v) => (int)v >= 0);
    public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1, validateValue: (_, v) => (int)v >= 1);
    public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1, validateValue: (_, v) => (int)v >= 1);
    public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 0d);
    public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 0d);
    public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null,
        propertyChanged: (b, o, n) => ((Grid)b).DefinitionsChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged),
        defaultValueCreator: b => ((Grid)b).Watch(new RowDefinitionCollection()));
    public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null,
        propertyChanged: (b, o, n) => ((Grid)b).DefinitionsChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged),
        defaultValueCreator: b => ((Grid)b).Watch(new ColumnDefinitionCollection()));

    public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
    public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }
    public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }
    public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }

    public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
    public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
    public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
    public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
    public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
    public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
    public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
    public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);

    public void Add(IView view, int column, int row)
    {
        if (view is BindableObject b) { SetColumn(b, column); SetRow(b, row); }
        Add(view);
    }

    object Watch(INotifyCollectionChanged defs) { DefinitionsChanged(null, defs); return defs; }

    void DefinitionsChanged(INotifyCollectionChanged oldDefs, INotifyCollectionChanged newDefs)
    {
        if (oldDefs != null)
        {
            oldDefs.CollectionChanged -= OnDefinitionsCollectionChanged;
            foreach (var d in ((IEnumerable)oldDefs).OfType<BindableObject>()) RemoveLogicalChild(d);
        }
        if (newDefs != null)
        {
            newDefs.CollectionChanged += OnDefinitionsCollectionChanged;
            foreach (var d in ((IEnumerable)newDefs).OfType<BindableObject>()) AddLogicalChild(d, visual: false);
        }
    }

    void OnDefinitionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null) foreach (var d in e.OldItems.OfType<BindableObject>()) RemoveLogicalChild(d);
        if (e.NewItems != null) foreach (var d in e.NewItems.OfType<BindableObject>()) AddLogicalChild(d, visual: false);
        if (e.Action == NotifyCollectionChangedAction.Reset)
            foreach (var d in ((IEnumerable)sender).OfType<BindableObject>()) AddLogicalChild(d, visual: false);
    }
}

public sealed class RowDefinition : BindableObject
{
    public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);
    public RowDefinition() { }
    public RowDefinition(GridLength height) { Height = height; }
    public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
}

public sealed class ColumnDefinition : BindableObject
{
    public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);
    public ColumnDefinition() { }
    public ColumnDefinition(GridLength width) { Width = width; }
    public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
}

public class DefinitionCollection<T> : ObservableCollection<T> where T : BindableObject
{
    protected DefinitionCollection() { }
    protected DefinitionCollection(params T[] definitions) : base(definitions) { }
}

[TypeConverter(typeof(RowDefinitionCollectionTypeConverter))]
public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition>
{
    public RowDefinitionCollection() { }
    public RowDefinitionCollection(params RowDefinition[] definitions) : base(definitions) { }
}

[TypeConverter(typeof(ColumnDefinitionCollectionTypeConverter))]
public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition>
{
    public ColumnDefinitionCollection() { }
    public ColumnDefinitionCollection(params ColumnDefinition[] definitions) : base(definitions) { }
}

public class AbsoluteLayout : Layout
{
    public const double AutoSize = -1;

    public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rect), typeof(AbsoluteLayout), new Rect(0, 0, AutoSize, AutoSize));
    public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);

    [TypeConverter(typeof(BoundsTypeConverter))]
    public static Rect GetLayoutBounds(BindableObject bindable) => (Rect)bindable.GetValue(LayoutBoundsProperty);
    public static void SetLayoutBounds(BindableObject bindable, Rect bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
    public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
    public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);

    /// <summary>
    /// These instance methods cast the view to BindableObject, so any other IView throws
    /// InvalidCastException here, whereas MAUI keeps bounds and flags for such views in its own
    /// per-view store.
    /// </summary>
    public Rect GetLayoutBounds(IView view) => GetLayoutBounds((BindableObject)view);
    public void SetLayoutBounds(IView view, Rect bounds) => SetLayoutBounds((BindableObject)view, bounds);
    public AbsoluteLayoutFlags GetLayoutFlags(IView view) => GetLayoutFlags((BindableObject)view);
    public void SetLayoutFlags(IView view, AbsoluteLayoutFlags flags) => SetLayoutFlags((BindableObject)view, flags);
}

public class FlexLayout : Layout
{
    public static readonly BindableProperty DirectionProperty = BindableProperty.Create(nameof(Direction), typeof(FlexDirection), typeof(FlexLayout), FlexDirection.Row);
    public static readonly BindableProperty WrapProperty = BindableProperty.Create(nameof(Wrap), typeof(FlexWrap), typeof(FlexLayout), FlexWrap.NoWrap);
    public static readonly BindableProperty JustifyContentProperty = BindableProperty.Create(nameof(JustifyContent), typeof(FlexJustify), typeof(FlexLayout), FlexJustify.Start);
    public static readonly BindableProperty AlignItemsProperty = BindableProperty.Create(nameof(AlignItems), typeof(FlexAlignItems), typeof(FlexLayout), FlexAlignItems.Stretch);
    public static readonly BindableProperty AlignContentProperty = BindableProperty.Create(nameof(AlignContent), typeof(FlexAlignContent), typeof(FlexLayout), FlexAlignContent.Stretch);
    /// <summary>
    /// Grow and Shrink have no validateValue here, so negative values are stored, whereas MAUI
    /// rejects values below 0.
    /// </summary>
    public static readonly BindableProperty GrowProperty = BindableProperty.CreateAttached("Grow", typeof(float), typeof(FlexLayout), 0f);
    public static readonly BindableProperty ShrinkProperty = BindableProperty.CreateAttached("Shrink", typeof(float), typeof(FlexLayout), 1f);
    public static readonly BindableProperty OrderProperty = BindableProperty.CreateAttached("Order", typeof(int), typeof(FlexLayout), 0);
    public static readonly BindableProperty AlignSelfProperty = BindableProperty.CreateAttached("AlignSelf", typeof(FlexAlignSelf), typeof(FlexLayout), FlexAlignSelf.Auto);

    public FlexDirection Direction { get => (FlexDirection)GetValue(DirectionProperty); set => SetValue(DirectionProperty, value); }
    public FlexWrap Wrap { get => (FlexWrap)GetValue(WrapProperty); set => SetValue(WrapProperty, value); }
    public FlexJustify JustifyContent { get => (FlexJustify)GetValue(JustifyContentProperty); set => SetValue(JustifyContentProperty, value); }
    public FlexAlignItems AlignItems { get => (FlexAlignItems)GetValue(AlignItemsProperty); set => SetValue(AlignItemsProperty, value); }
    public FlexAlignContent AlignContent { get => (FlexAlignContent)GetValue(AlignContentProperty); set => SetValue(AlignContentProperty, value); }

    public static float GetGrow(BindableObject b) => (float)b.GetValue(GrowProperty);
    public static void SetGrow(BindableObject b, float value) => b.SetValue(GrowProperty, value);
    public static float GetShrink(BindableObject b) => (float)b.GetValue(ShrinkProperty);
    public static void SetShrink(BindableObject b, float value) => b.SetValue(ShrinkProperty, value);
    public static int GetOrder(BindableObject b) => (int)b.GetValue(OrderProperty);
    public static void SetOrder(BindableObject b, int value) => b.SetValue(OrderProperty, value);
    public static FlexAlignSelf GetAlignSelf(BindableObject b) => (FlexAlignSelf)b.GetValue(AlignSelfProperty);
    public static void SetAlignSelf(BindableObject b, FlexAlignSelf value) => b.SetValue(AlignSelfProperty, value);
}
