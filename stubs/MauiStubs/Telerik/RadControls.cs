// Stand-in for Telerik UI for .NET MAUI controls (RadContentView, RadCheckBox, RadExpander, RadAccordion/AccordionItem(+Header)):
// plain behaviour, no rendering.
using Microsoft.Maui.Controls;

namespace Telerik.Maui.Controls;

public class RadContentView : ContentView { }

public class IsCheckedChangedEventArgs : EventArgs
{
    public IsCheckedChangedEventArgs(bool? oldValue, bool? newValue)
    {
        OldValue = oldValue;
        NewValue = newValue;
    }

    public bool? OldValue { get; }
    public bool? NewValue { get; }
}

public class RadCheckBox : RadContentView
{
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(RadCheckBox), false,
        BindingMode.TwoWay, propertyChanged: (b, o, n) => ((RadCheckBox)b).IsCheckedChanged?.Invoke(b, new IsCheckedChangedEventArgs((bool?)o, (bool?)n)));
    public static readonly BindableProperty IsThreeStateProperty = BindableProperty.Create(nameof(IsThreeState), typeof(bool), typeof(RadCheckBox), false);

    public RadCheckBox()
    {
        // stand-in: a tap toggles the box, so the host can tap it like any tappable view
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) => Toggle();
        GestureRecognizers.Add(tap);
    }

    public event EventHandler<IsCheckedChangedEventArgs> IsCheckedChanged;

    public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    public bool IsThreeState { get => (bool)GetValue(IsThreeStateProperty); set => SetValue(IsThreeStateProperty, value); }

    // unchecked -> checked -> (three-state: indeterminate ->) unchecked, as a tap does
    private void Toggle() => IsChecked = IsChecked switch
    {
        false => true,
        true => IsThreeState ? null : false,
        null => false,
    };
}

public class ExpanderHeader : RadContentView { }

public class RadExpander : RadContentView
{
    public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(ExpanderHeader), typeof(RadExpander),
        propertyChanged: (b, o, n) => ((RadExpander)b).OnHeaderChanged((ExpanderHeader)o, (ExpanderHeader)n));
    public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(RadExpander), false,
        BindingMode.TwoWay, propertyChanged: (b, _, _) => ((RadExpander)b).OnIsExpandedChanged());

    private readonly TapGestureRecognizer _headerTap = new();

    public RadExpander() => _headerTap.Tapped += (_, _) => OnHeaderTapped();

    public ExpanderHeader Header { get => (ExpanderHeader)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

    // The header and, when expanded, the content.
    internal override IEnumerable<Element> VisualChildren
    {
        get
        {
            if (Header is { } header)
                yield return header;
            if (IsExpanded && Content is { } content)
                yield return content;
        }
    }

    private protected virtual void OnHeaderTapped() => IsExpanded = !IsExpanded;

    private protected virtual void OnIsExpandedChanged() { }

    private void OnHeaderChanged(ExpanderHeader oldHeader, ExpanderHeader newHeader)
    {
        if (oldHeader != null)
        {
            oldHeader.GestureRecognizers.Remove(_headerTap);
            RemoveLogicalChild(oldHeader);
        }
        if (newHeader != null)
        {
            // stand-in: a tap on the header expands / collapses, so the host can tap it
            newHeader.GestureRecognizers.Add(_headerTap);
            AddLogicalChild(newHeader);
        }
    }
}

public class AccordionItemHeader : ExpanderHeader { }

[ContentProperty(nameof(Content))]
public class AccordionItem : RadExpander
{
    public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(AccordionItem));

    public AccordionItem() => Header = new AccordionItemHeader();

    public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }

    // An accordion keeps one item expanded: tapping the expanded item's header does nothing.
    private protected override void OnHeaderTapped()
    {
        if (Parent is RadAccordion)
            IsExpanded = true;
        else
            base.OnHeaderTapped();
    }

    private protected override void OnIsExpandedChanged()
    {
        if (IsExpanded && Parent is RadAccordion accordion)
            accordion.OnItemExpanded(this);
    }
}

[ContentProperty(nameof(Items))]
public class RadAccordion : RadContentView
{
    private readonly ElementCollection<AccordionItem> _items;

    public RadAccordion()
    {
        _items = new ElementCollection<AccordionItem>(this, true);
        _items.CollectionChanged += (_, _) =>
        {
            if (_items.Count > 0 && !_items.Any(i => i.IsExpanded))
                _items[0].IsExpanded = true;
        };
    }

    public IList<AccordionItem> Items => _items;

    internal override IEnumerable<Element> VisualChildren => _items;

    internal void OnItemExpanded(AccordionItem expanded)
    {
        foreach (var item in _items)
            if (item != expanded)
                item.IsExpanded = false;
    }
}
