// Stand-in for Microsoft.Maui.Controls.Cell / ViewCell / TextCell / ItemsView<T> / ListView (.NET MAUI): one cell per item from the ItemTemplate, selection/tap/refresh events; SendItemTapped lets the host pick a row.
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

public abstract class Cell : Element
{
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);
    public const int DefaultCellHeight = 40;

    IList<MenuItem> _contextActions;

    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
    public double Height { get; set; } = -1;
    /// <summary>
    /// Gives Height as set, -1 by default, in this stub; MAUI works the value out from the parent
    /// ListView, using its RowHeight unless HasUnevenRows is on and Height is positive.
    /// </summary>
    public double RenderHeight => Height;
    public bool HasContextActions => _contextActions?.Count > 0;
    public IList<MenuItem> ContextActions => _contextActions ??= new ElementCollection<MenuItem>(this, visual: false);

    public event EventHandler Appearing;
    public event EventHandler Disappearing;
    public event EventHandler Tapped;

    protected virtual void OnAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
    protected virtual void OnDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);
    protected virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);
    /// <summary>
    /// Does nothing in this stub; in MAUI it asks the parent list to measure the cell again, which
    /// matters when rows have uneven heights.
    /// </summary>
    public void ForceUpdateSize() { }

    internal void SendAppearing() => OnAppearing();
    internal void SendDisappearing() => OnDisappearing();
    internal void SendTapped() => OnTapped();
}

[ContentProperty(nameof(View))]
public class ViewCell : Cell
{
    View _view;

    public View View
    {
        get => _view;
        set
        {
            if (_view == value) return;
            OnPropertyChanging();
            if (_view != null) RemoveLogicalChild(_view);
            _view = value;
            if (_view != null) AddLogicalChild(_view);
            OnPropertyChanged();
        }
    }
}

public class TextCell : Cell
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell));
    public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TextCell));
    public static readonly BindableProperty DetailColorProperty = BindableProperty.Create(nameof(DetailColor), typeof(Color), typeof(TextCell));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TextCell));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TextCell));

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public Color DetailColor { get => (Color)GetValue(DetailColorProperty); set => SetValue(DetailColorProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    protected override void OnTapped()
    {
        base.OnTapped();
        Commands.Execute(Command, CommandParameter);
    }
}

public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>), null,
        propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>), null,
        propertyChanged: (b, _, _) => ((ItemsView<TVisual>)b).OnItemTemplateChanged());

    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

    private protected virtual void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) { }
    private protected virtual void OnItemTemplateChanged() { }
}

public enum SeparatorVisibility { Default, None }
public enum ListViewCachingStrategy { RetainElement = 0, RecycleElement = 1, RecycleElementAndDataTemplate = 3 }
public enum ListViewSelectionMode { None, Single }

public class ListView : ItemsView<Cell>
{
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
        propertyChanged: (b, _, n) => ((ListView)b).OnSelectedItemChanged(n));
    public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
    public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
    public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView));
    public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
    public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
    public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
    public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView));
    public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
    public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView), null,
        propertyChanged: (b, _, _) => ((ListView)b).RealizeHeaderFooter());
    public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView), null,
        propertyChanged: (b, _, _) => ((ListView)b).RealizeHeaderFooter());
    public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(ListView), null,
        propertyChanged: (b, _, _) => ((ListView)b).RealizeHeaderFooter());
    public static readonly BindableProperty FooterTemplateProperty = BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(ListView), null,
        propertyChanged: (b, _, _) => ((ListView)b).RealizeHeaderFooter());

    readonly List<Cell> _cells = new();
    View _headerView, _footerView;

    public ListView() { }
    /// <summary>
    /// The strategy is only stored here: every item keeps its own cell and nothing is recycled,
    /// while MAUI reuses cells under RecycleElement.
    /// </summary>
    public ListView(ListViewCachingStrategy strategy) { CachingStrategy = strategy; }

    public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
    public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
    public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
    public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
    public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
    public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
    public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
    public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
    public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
    public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
    public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
    public ListViewCachingStrategy CachingStrategy { get; }

    // stand-in: the cells created from ItemTemplate, one per item, in ItemsSource order
    public IReadOnlyList<Cell> RealizedCells => _cells;
    // stand-in: the realized header/footer views (null if none)
    public View HeaderElement => _headerView;
    public View FooterElement => _footerView;

    public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
    public event EventHandler<ItemTappedEventArgs> ItemTapped;
    public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;
    public event EventHandler<ItemVisibilityEventArgs> ItemDisappearing;
    public event EventHandler Refreshing;
    public event EventHandler<ScrolledEventArgs> Scrolled;

    internal override IEnumerable<Element> VisualChildren
    {
        get
        {
            if (_headerView != null) yield return _headerView;
            foreach (var c in _cells) yield return c;
            if (_footerView != null) yield return _footerView;
        }
    }

    public void BeginRefresh()
    {
        SetValueFromControl(IsRefreshingProperty, true);
        Refreshing?.Invoke(this, EventArgs.Empty);
        Commands.Execute(RefreshCommand, null);
    }

    public void EndRefresh() => SetValueFromControl(IsRefreshingProperty, false);

    // stand-in: lets the host act as the user (pull to refresh, when enabled)
    public void SendRefreshing()
    {
        if (IsPullToRefreshEnabled && IsEnabled) BeginRefresh();
    }

    /// <summary>
    /// Empty in this stub, so nothing scrolls and Scrolled is never raised; MAUI scrolls the list
    /// to bring the item into view.
    /// </summary>
    public void ScrollTo(object item, ScrollToPosition position, bool animated) { }

    // stand-in: lets the host act as the user (tap a row: SelectedItem -> ItemSelected, then ItemTapped)
    public void SendItemTapped(object item)
    {
        if (!IsEnabled) return;
        int index = IndexOf(item);
        var cell = index >= 0 && index < _cells.Count ? _cells[index] : null;
        if (cell != null && !cell.IsEnabled) return;
        if (SelectionMode != ListViewSelectionMode.None) SetValueFromControl(SelectedItemProperty, item);
        cell?.SendTapped();
        // This stub has no grouping, so Group is always null; MAUI's ListView passes the row's
        // group when IsGroupingEnabled is set.
        ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
    }

    int IndexOf(object item)
    {
        int i = 0;
        if (ItemsSource != null)
            foreach (var o in ItemsSource) { if (Equals(o, item)) return i; i++; }
        return -1;
    }

    void OnSelectedItemChanged(object item)
    {
        if (SelectionMode == ListViewSelectionMode.None && item != null) return;
        ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, item == null ? -1 : IndexOf(item)));
    }

    private protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
        if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
        RealizeAll();
    }

    private protected override void OnItemTemplateChanged() => RealizeAll();

    void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add when e.NewStartingIndex >= 0 && e.NewStartingIndex <= _cells.Count:
                int at = e.NewStartingIndex;
                foreach (var item in e.NewItems) InsertCell(at++, item);
                break;
            case NotifyCollectionChangedAction.Remove when e.OldStartingIndex >= 0 && e.OldStartingIndex + e.OldItems.Count <= _cells.Count:
                for (int i = 0; i < e.OldItems.Count; i++) RemoveCell(e.OldStartingIndex);
                break;
            default:
                RealizeAll();
                break;
        }
    }

    void RealizeAll()
    {
        while (_cells.Count > 0) RemoveCell(_cells.Count - 1);
        if (ItemsSource == null) return;
        int i = 0;
        // All items get a cell at once, whatever their number; MAUI builds cells only for rows in
        // or near the visible area.
        foreach (var item in ItemsSource.Cast<object>().ToList()) InsertCell(i++, item);
    }

    void InsertCell(int index, object item)
    {
        var cell = CreateCell(item);
        _cells.Insert(index, cell);
        AddLogicalChild(cell);
        // Every cell gets Appearing as soon as it is created, whether or not it could be seen; the
        // list's ItemAppearing and ItemDisappearing events are never raised in this stub, while
        // MAUI raises them as rows enter and leave view.
        cell.SendAppearing();
    }

    void RemoveCell(int index)
    {
        var cell = _cells[index];
        _cells.RemoveAt(index);
        cell.SendDisappearing();
        RemoveLogicalChild(cell);
    }

    Cell CreateCell(object item)
    {
        var template = ItemTemplate?.SelectDataTemplate(item, this);
        var content = template?.CreateContent();
        Cell cell = content switch
        {
            Cell c => c,
            View v => new ViewCell { View = v },
            _ => new TextCell { Text = item?.ToString() },
        };
        cell.BindingContext = item;
        return cell;
    }

    void RealizeHeaderFooter()
    {
        Swap(ref _headerView, Realize(Header, HeaderTemplate));
        Swap(ref _footerView, Realize(Footer, FooterTemplate));
    }

    void Swap(ref View field, View value)
    {
        if (field == value) return;
        if (field != null) RemoveLogicalChild(field);
        field = value;
        if (field != null) AddLogicalChild(field);
    }

    static View Realize(object content, DataTemplate template)
    {
        if (content is View v) return v;
        if (content == null) return null;
        if (template?.CreateContent() is View tv) { tv.BindingContext = content; return tv; }
        return new Label { Text = content.ToString() };
    }
}

public class SelectedItemChangedEventArgs : EventArgs
{
    public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
    public object SelectedItem { get; }
    public int SelectedItemIndex { get; }
}

public class ItemTappedEventArgs : EventArgs
{
    public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; }
    public object Group { get; }
    public object Item { get; }
    public int ItemIndex { get; }
}

public sealed class ItemVisibilityEventArgs : EventArgs
{
    public ItemVisibilityEventArgs(object item, int itemIndex) { Item = item; ItemIndex = itemIndex; }
    public object Item { get; }
    public int ItemIndex { get; }
}
