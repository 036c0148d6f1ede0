// Stand-in for Telerik UI for .NET MAUI Compatibility RadListView: one realized item per (filtered) item of ItemsSource, built from
// ItemTemplate with BindingContext = item; tap, hold, swipe, pull-to-refresh and load-on-demand as events. No rendering.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls.Compatibility.Common;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;
using SelectionMode = Telerik.Maui.Controls.Compatibility.DataControls.ListView.SelectionMode;

namespace Telerik.Maui.Controls.Compatibility.DataControls;

public class RadListView : View
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadListView),
        propertyChanged: (b, o, n) => ((RadListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadListView),
        propertyChanged: (b, _, _) => ((RadListView)b).Realize(rebuild: true));
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadListView),
        defaultBindingMode: BindingMode.TwoWay);
    public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(RadListView), SelectionMode.Single);
    public static readonly BindableProperty IsItemSwipeEnabledProperty = BindableProperty.Create(nameof(IsItemSwipeEnabled), typeof(bool), typeof(RadListView), false);
    public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(RadListView), false);
    public static readonly BindableProperty IsPullToRefreshActiveProperty = BindableProperty.Create(nameof(IsPullToRefreshActive), typeof(bool), typeof(RadListView), false, BindingMode.TwoWay);
    public static readonly BindableProperty IsLoadOnDemandEnabledProperty = BindableProperty.Create(nameof(IsLoadOnDemandEnabled), typeof(bool), typeof(RadListView), false,
        propertyChanged: (b, _, _) => ((RadListView)b).Realize());
    public static readonly BindableProperty IsLoadOnDemandActiveProperty = BindableProperty.Create(nameof(IsLoadOnDemandActive), typeof(bool), typeof(RadListView), false, BindingMode.TwoWay);
    public static readonly BindableProperty LoadOnDemandModeProperty = BindableProperty.Create(nameof(LoadOnDemandMode), typeof(LoadOnDemandMode), typeof(RadListView), LoadOnDemandMode.Automatic,
        propertyChanged: (b, _, _) => ((RadListView)b).Realize());
    public static readonly BindableProperty LoadOnDemandItemTemplateProperty = BindableProperty.Create(nameof(LoadOnDemandItemTemplate), typeof(DataTemplate), typeof(RadListView),
        propertyChanged: (b, _, _) => ((RadListView)b).Realize());
    public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(RadListView),
        propertyChanged: (b, _, _) => ((RadListView)b).RealizeHeaderFooter());
    public static readonly BindableProperty FooterTemplateProperty = BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(RadListView),
        propertyChanged: (b, _, _) => ((RadListView)b).RealizeHeaderFooter());
    public static readonly BindableProperty EmptyContentTemplateProperty = BindableProperty.Create(nameof(EmptyContentTemplate), typeof(DataTemplate), typeof(RadListView),
        propertyChanged: (b, _, _) => ((RadListView)b).Realize());
    public static readonly BindableProperty ItemSwipeContentTemplateProperty = BindableProperty.Create(nameof(ItemSwipeContentTemplate), typeof(DataTemplate), typeof(RadListView));

    private readonly List<(object Item, Element View)> _realized = new();
    private readonly ObservableCollection<FilterDescriptorBase> _filterDescriptors = new();
    private readonly HashSet<FilterDescriptorBase> _watchedFilters = new();
    private Element _header, _footer, _emptyContent, _loadOnDemandItem, _swipeContent;
    private INotifyCollectionChanged _observedSource;

    public RadListView()
    {
        _filterDescriptors.CollectionChanged += (_, _) => Realize();
        SelectedItems.CollectionChanged += (_, _) => SelectedItem = SelectedItems.Count > 0 ? SelectedItems[^1] : null;
    }

    public event EventHandler<ItemTapEventArgs> ItemTapped;
    public event EventHandler<ItemHoldEventArgs> ItemHold;
    public event EventHandler<ItemSwipeStartingEventArgs> ItemSwipeStarting;
    public event EventHandler<ItemSwipeCompletedEventArgs> ItemSwipeCompleted;
    public event EventHandler<PullToRefreshRequestedEventArgs> RefreshRequested;
    public event EventHandler<EventArgs> LoadOnDemand;

    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public ObservableCollection<object> SelectedItems { get; } = new();
    public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
    public bool IsItemSwipeEnabled { get => (bool)GetValue(IsItemSwipeEnabledProperty); set => SetValue(IsItemSwipeEnabledProperty, value); }
    public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
    public bool IsPullToRefreshActive { get => (bool)GetValue(IsPullToRefreshActiveProperty); set => SetValue(IsPullToRefreshActiveProperty, value); }
    public bool IsLoadOnDemandEnabled { get => (bool)GetValue(IsLoadOnDemandEnabledProperty); set => SetValue(IsLoadOnDemandEnabledProperty, value); }
    public bool IsLoadOnDemandActive { get => (bool)GetValue(IsLoadOnDemandActiveProperty); set => SetValue(IsLoadOnDemandActiveProperty, value); }
    public LoadOnDemandMode LoadOnDemandMode { get => (LoadOnDemandMode)GetValue(LoadOnDemandModeProperty); set => SetValue(LoadOnDemandModeProperty, value); }
    public DataTemplate LoadOnDemandItemTemplate { get => (DataTemplate)GetValue(LoadOnDemandItemTemplateProperty); set => SetValue(LoadOnDemandItemTemplateProperty, value); }
    public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
    public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
    public DataTemplate EmptyContentTemplate { get => (DataTemplate)GetValue(EmptyContentTemplateProperty); set => SetValue(EmptyContentTemplateProperty, value); }
    public DataTemplate ItemSwipeContentTemplate { get => (DataTemplate)GetValue(ItemSwipeContentTemplateProperty); set => SetValue(ItemSwipeContentTemplateProperty, value); }
    public ObservableCollection<FilterDescriptorBase> FilterDescriptors => _filterDescriptors;

    private object _swipedItem;

    // stand-in: the item views (cells or views made from ItemTemplate, BindingContext = item), in order, after filtering
    public IReadOnlyList<Element> RealizedItems => _realized.Select(r => r.View).ToList();

    // stand-in: the swiped item and the view made from ItemSwipeContentTemplate for it (null when nothing is swiped)
    public object SwipedItem => _swipedItem;
    public Element SwipeContent => _swipeContent;

    // stand-in: the "load more" view shown at the end in Manual load-on-demand mode (tapping it loads more)
    public Element LoadOnDemandItem => _loadOnDemandItem;

    // Header, items (the swipe content right after the swiped item), load-more item, empty content, footer.
    internal override IEnumerable<Element> VisualChildren
    {
        get
        {
            if (_header != null)
                yield return _header;
            foreach (var (item, view) in _realized)
            {
                yield return view;
                if (_swipeContent != null && Equals(item, _swipedItem))
                    yield return _swipeContent;
            }
            if (_loadOnDemandItem != null)
                yield return _loadOnDemandItem;
            if (_emptyContent != null)
                yield return _emptyContent;
            if (_footer != null)
                yield return _footer;
        }
    }

    // ==== methods the app calls
    public void EndRefresh(bool shouldAnimate) => IsPullToRefreshActive = false;

    /// <summary>
    /// The isAnimated argument is ignored in this stub: the swipe closes at once, because the
    /// swiped item and its swipe content are simply dropped. In Telerik's list view the argument
    /// decides whether the closing is animated.
    /// </summary>
    public void EndItemSwipe(bool isAnimated)
    {
        _swipedItem = null;
        SetSwipeContent(null);
    }

    /// <summary>
    /// This does nothing in this stub, whereas Telerik's list view scrolls so that the given item
    /// is in view.
    /// </summary>
    public void ScrollItemIntoView(object item) { }

    // ==== stand-in: lets the host act as the user
    public void SendItemTapped(object item)
    {
        if (SelectionMode != SelectionMode.None)
        {
            if (SelectionMode == SelectionMode.Single)
                SelectedItems.Clear();
            if (!SelectedItems.Contains(item))
                SelectedItems.Add(item);
        }
        ItemTapped?.Invoke(this, new ItemTapEventArgs(item));
    }

    // stand-in: lets the host act as the user
    public void SendItemHold(object item) => ItemHold?.Invoke(this, new ItemHoldEventArgs(item));

    // stand-in: lets the host act as the user (swipes the item open; its swipe content then shows after it)
    public bool SendItemSwipe(object item, double offset = 100)
    {
        if (!IsItemSwipeEnabled)
            return false;
        var starting = new ItemSwipeStartingEventArgs(item);
        ItemSwipeStarting?.Invoke(this, starting);
        if (starting.Cancel)
            return false;
        _swipedItem = item;
        SetSwipeContent(ItemSwipeContentTemplate?.CreateContent(item, this) as Element);
        ItemSwipeCompleted?.Invoke(this, new ItemSwipeCompletedEventArgs(item, offset));
        return true;
    }

    // stand-in: lets the host act as the user (pull to refresh)
    public bool SendRefreshRequested()
    {
        if (!IsPullToRefreshEnabled)
            return false;
        IsPullToRefreshActive = true;
        RefreshRequested?.Invoke(this, new PullToRefreshRequestedEventArgs());
        return true;
    }

    // stand-in: lets the host act as the user (scrolling to the end in Automatic mode, the "load more" item in Manual mode)
    public void SendLoadOnDemand()
    {
        if (ItemsSource is ListViewLoadOnDemandCollection collection)
            collection.LoadItemsOnDemand();
        else if (IsLoadOnDemandEnabled)
            LoadOnDemand?.Invoke(this, EventArgs.Empty);
    }

    // ==== realization
    private void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
    {
        if (_observedSource != null)
            _observedSource.CollectionChanged -= OnSourceCollectionChanged;
        _observedSource = newSource as INotifyCollectionChanged;
        if (_observedSource != null)
            _observedSource.CollectionChanged += OnSourceCollectionChanged;
        if (_swipedItem != null)
            EndItemSwipe(false);
        Realize();
    }

    private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Realize();

    private void Realize(bool rebuild = false)
    {
        WatchFilters();
        var items = ItemsSource?.Cast<object>().Where(PassesFilters).ToList() ?? new List<object>();
        var old = rebuild ? new List<(object Item, Element View)>() : _realized.ToList();
        var removed = rebuild ? _realized.ToList() : new List<(object Item, Element View)>();
        _realized.Clear();
        foreach (var item in items)
        {
            var index = old.FindIndex(r => ReferenceEquals(r.Item, item) || (r.Item is not null && r.Item.GetType().IsValueType && Equals(r.Item, item)));
            if (index >= 0)
            {
                _realized.Add(old[index]);
                old.RemoveAt(index);
            }
            else
            {
                _realized.Add((item, CreateItemView(item)));
            }
        }
        foreach (var (_, view) in removed.Concat(old))
            RemoveLogicalChild(view);
        foreach (var (_, view) in _realized)
            AddLogicalChild(view);
        if (_swipedItem != null && !items.Contains(_swipedItem))
            EndItemSwipe(false);

        var showLoadMore = LoadOnDemandMode == LoadOnDemandMode.Manual && items.Count > 0
            && (IsLoadOnDemandEnabled || ItemsSource is ListViewLoadOnDemandCollection);
        if (showLoadMore != (_loadOnDemandItem != null))
            SetPart(ref _loadOnDemandItem, showLoadMore ? CreateLoadOnDemandItem() : null);
        var showEmpty = items.Count == 0 && EmptyContentTemplate != null;
        if (showEmpty != (_emptyContent != null))
            SetPart(ref _emptyContent, showEmpty ? EmptyContentTemplate.CreateContent() as Element : null);
    }

    private Element CreateItemView(object item)
    {
        var view = ItemTemplate?.CreateContent(item, this) as Element ?? new ListViewTextCell { Text = item?.ToString() };
        view.BindingContext = item;
        return view;
    }

    private Element CreateLoadOnDemandItem()
    {
        var view = LoadOnDemandItemTemplate?.CreateContent() as View ?? new Label { Text = "Load more" };
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) => SendLoadOnDemand();
        view.GestureRecognizers.Add(tap);
        return view;
    }

    private void RealizeHeaderFooter()
    {
        SetPart(ref _header, HeaderTemplate?.CreateContent() as Element);
        SetPart(ref _footer, FooterTemplate?.CreateContent() as Element);
    }

    private void SetSwipeContent(Element content)
    {
        if (content != null)
            content.BindingContext = _swipedItem;
        SetPart(ref _swipeContent, content);
    }

    private void SetPart(ref Element part, Element value)
    {
        if (part != null)
            RemoveLogicalChild(part);
        part = value;
        if (part != null)
            AddLogicalChild(part);
    }

    private bool PassesFilters(object item) => _filterDescriptors.All(f => f.PassesFilter(item));

    // A filter descriptor's own property changes re-apply the filters.
    private void WatchFilters()
    {
        foreach (var filter in _filterDescriptors.Where(f => _watchedFilters.Add(f)))
            filter.PropertyChanged += (_, _) => { if (_filterDescriptors.Contains(filter)) Realize(); };
    }
}
