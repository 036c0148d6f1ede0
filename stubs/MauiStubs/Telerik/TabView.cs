// Stand-in for Telerik UI for .NET MAUI RadTabView (TabViewItem, TabViewHeader, TabViewHeaderItem, TabViewContentBase): tabs as data,
// the selected tab's content is what shows.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Telerik.Maui.Controls;

public class TabViewContentBase : RadContentView { }

public class TabViewHeader : TabViewContentBase { }

public class TabViewHeaderItem : TabViewContentBase
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewHeaderItem));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TabViewHeaderItem));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(TabViewHeaderItem), 14d);
    public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(TabViewHeaderItem), FontAttributes.None);

    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
}

[ContentProperty(nameof(Content))]
public class TabViewItem : Element
{
    public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TabViewItem));
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(TabViewItem),
        propertyChanged: (b, o, n) => ((TabViewItem)b).OnContentChanged((View)o, (View)n));
    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewItem), false);
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(TabViewItem), true);

    public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
    public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

    internal override IEnumerable<Element> VisualChildren => IsSelected && Content is { } content ? new[] { content } : Array.Empty<Element>();

    private void OnContentChanged(View oldContent, View newContent)
    {
        RemoveLogicalChild(oldContent);
        AddLogicalChild(newContent);
    }
}

[ContentProperty(nameof(Items))]
public class RadTabView : View
{
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadTabView), -1,
        BindingMode.TwoWay, propertyChanged: (b, _, _) => ((RadTabView)b).OnSelectedIndexChanged());
    public static readonly BindableProperty HeaderStyleProperty = BindableProperty.Create(nameof(HeaderStyle), typeof(Style), typeof(RadTabView));
    public static readonly BindableProperty HeaderItemStyleProperty = BindableProperty.Create(nameof(HeaderItemStyle), typeof(Style), typeof(RadTabView));

    private readonly ElementCollection<TabViewItem> _items;

    public RadTabView()
    {
        _items = new ElementCollection<TabViewItem>(this, true);
        _items.CollectionChanged += (_, _) =>
        {
            if (SelectedIndex < 0 && _items.Count > 0)
                SelectedIndex = 0;
            else
                OnSelectedIndexChanged();
        };
    }

    public event EventHandler SelectionChanged;

    public IList<TabViewItem> Items => _items;
    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    public TabViewItem SelectedItem => SelectedIndex >= 0 && SelectedIndex < _items.Count ? _items[SelectedIndex] : null;
    public Style HeaderStyle { get => (Style)GetValue(HeaderStyleProperty); set => SetValue(HeaderStyleProperty, value); }
    public Style HeaderItemStyle { get => (Style)GetValue(HeaderItemStyleProperty); set => SetValue(HeaderItemStyleProperty, value); }

    internal override IEnumerable<Element> VisualChildren => _items;

    private void OnSelectedIndexChanged()
    {
        for (var i = 0; i < _items.Count; i++)
            _items[i].IsSelected = i == SelectedIndex;
        SelectionChanged?.Invoke(this, EventArgs.Empty);
    }
}
