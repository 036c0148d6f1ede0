// Stand-in for Microsoft.Maui.Controls.ElementTemplate / DataTemplate / DataTemplateSelector / BindableLayout (.NET MAUI): templates are factories, instantiated per item.
using System.Collections;
using System.Collections.Specialized;

namespace Microsoft.Maui.Controls;

/// <summary>
/// Models templates as object factories. CreateContent runs LoadTemplate and, for a DataTemplate,
/// copies its stored values and bindings onto the result. Selectors pick a template for each item.
/// BindableLayout fills a Layout's Children by creating one view per source item, using a Label
/// with the item's text when no template gives a view, and shows the empty view when the source has
/// no items.
/// </summary>
public class ElementTemplate
{
    protected ElementTemplate() { }
    /// <summary>
    /// A null type leaves LoadTemplate null, so the failure only comes later, as an
    /// InvalidOperationException from CreateContent; MAUI throws ArgumentNullException here in the
    /// constructor.
    /// </summary>
    protected ElementTemplate(Type type) { if (type != null) LoadTemplate = () => Activator.CreateInstance(type); }
    protected ElementTemplate(Func<object> loadTemplate) { LoadTemplate = loadTemplate; }

    /// <summary>The factory (the XAML loader sets it for templates defined in XAML).</summary>
    public Func<object> LoadTemplate { get; set; }

    public object CreateContent()
    {
        if (this is DataTemplateSelector) throw new InvalidOperationException("Cannot call CreateContent directly on a DataTemplateSelector");
        if (LoadTemplate == null) throw new InvalidOperationException("LoadTemplate should not be null");
        var content = LoadTemplate();
        if (this is DataTemplate dt && content is BindableObject bo) dt.ApplyValues(bo);
        return content;
    }
}

public class DataTemplate : ElementTemplate
{
    public DataTemplate() { }
    public DataTemplate(Type type) : base(type) { }
    public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }

    public IDictionary<BindableProperty, BindingBase> Bindings { get; } = new Dictionary<BindableProperty, BindingBase>();
    public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();

    public void SetBinding(BindableProperty property, BindingBase binding) => Bindings[property] = binding;
    public void SetValue(BindableProperty property, object value) => Values[property] = value;

    internal void ApplyValues(BindableObject bo)
    {
        foreach (var (p, v) in Values) bo.SetValue(p, v);
        foreach (var (p, b) in Bindings) bo.SetBinding(p, b);
    }
}

public abstract class DataTemplateSelector : DataTemplate
{
    public DataTemplate SelectTemplate(object item, BindableObject container)
    {
        var t = OnSelectTemplate(item, container);
        // This stub resolves a selector returned by OnSelectTemplate by calling it recursively;
        // MAUI throws NotSupportedException when OnSelectTemplate returns another
        // DataTemplateSelector.
        return t is DataTemplateSelector s ? s.SelectTemplate(item, container) : t;
    }

    protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
}

public static class DataTemplateExtensions
{
    public static DataTemplate SelectDataTemplate(this DataTemplate self, object item, BindableObject container) =>
        self is DataTemplateSelector s ? s.SelectTemplate(item, container) : self;

    /// <summary>Creates the content for one item (resolving a selector); sets its BindingContext to the item.</summary>
    public static object CreateContent(this DataTemplate self, object item, BindableObject container)
    {
        var t = self.SelectDataTemplate(item, container);
        var content = t?.CreateContent();
        if (content is BindableObject bo) bo.BindingContext = item;
        return content;
    }
}

public static class BindableLayout
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(Layout), null,
        propertyChanged: (b, o, n) => Realizer(b).SetSource(o as IEnumerable, n as IEnumerable));
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(Layout), null,
        propertyChanged: (b, _, _) => Realizer(b).Rebuild());
    public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.CreateAttached("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(Layout), null,
        propertyChanged: (b, _, _) => Realizer(b).Rebuild());
    public static readonly BindableProperty EmptyViewProperty = BindableProperty.CreateAttached("EmptyView", typeof(object), typeof(Layout), null,
        propertyChanged: (b, _, _) => Realizer(b).Rebuild());
    public static readonly BindableProperty EmptyViewTemplateProperty = BindableProperty.CreateAttached("EmptyViewTemplate", typeof(DataTemplate), typeof(Layout), null,
        propertyChanged: (b, _, _) => Realizer(b).Rebuild());
    static readonly BindableProperty RealizerProperty = BindableProperty.CreateAttached("Realizer", typeof(LayoutRealizer), typeof(Layout), null);

    public static IEnumerable GetItemsSource(BindableObject b) => (IEnumerable)b.GetValue(ItemsSourceProperty);
    public static void SetItemsSource(BindableObject b, IEnumerable value) => b.SetValue(ItemsSourceProperty, value);
    public static DataTemplate GetItemTemplate(BindableObject b) => (DataTemplate)b.GetValue(ItemTemplateProperty);
    public static void SetItemTemplate(BindableObject b, DataTemplate value) => b.SetValue(ItemTemplateProperty, value);
    public static DataTemplateSelector GetItemTemplateSelector(BindableObject b) => (DataTemplateSelector)b.GetValue(ItemTemplateSelectorProperty);
    public static void SetItemTemplateSelector(BindableObject b, DataTemplateSelector value) => b.SetValue(ItemTemplateSelectorProperty, value);
    public static object GetEmptyView(BindableObject b) => b.GetValue(EmptyViewProperty);
    public static void SetEmptyView(BindableObject b, object value) => b.SetValue(EmptyViewProperty, value);
    public static DataTemplate GetEmptyViewTemplate(BindableObject b) => (DataTemplate)b.GetValue(EmptyViewTemplateProperty);
    public static void SetEmptyViewTemplate(BindableObject b, DataTemplate value) => b.SetValue(EmptyViewTemplateProperty, value);

    static LayoutRealizer Realizer(BindableObject b)
    {
        if (b.GetValue(RealizerProperty) is not LayoutRealizer r) b.SetValue(RealizerProperty, r = new LayoutRealizer(b));
        return r;
    }

    sealed class LayoutRealizer
    {
        readonly BindableObject _owner;
        IEnumerable _source;
        public LayoutRealizer(BindableObject owner) { _owner = owner; }

        public void SetSource(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged o) o.CollectionChanged -= OnChanged;
            _source = newSource;
            if (newSource is INotifyCollectionChanged n) n.CollectionChanged += OnChanged;
            Rebuild();
        }

        /// <summary>
        /// Any change to the collection clears and recreates every child here, so existing item
        /// views are not kept; MAUI applies adds, removes, moves and replaces to the affected
        /// children only.
        /// </summary>
        void OnChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        public void Rebuild()
        {
            if (_owner is not Layout layout) return;
            layout.Children.Clear();
            if (_source == null) return;
            var template = (DataTemplate)GetItemTemplateSelector(_owner) ?? GetItemTemplate(_owner);
            int count = 0;
            foreach (var item in _source.Cast<object>().ToList())
            {
                count++;
                View view = template != null ? template.CreateContent(item, layout) as View : null;
                view ??= new Label { Text = item?.ToString() };
                view.BindingContext = item;
                layout.Children.Add(view);
            }
            if (count > 0) return;
            var empty = GetEmptyViewTemplate(_owner)?.CreateContent() as View;
            if (empty != null) empty.BindingContext = GetEmptyView(_owner);
            else empty = GetEmptyView(_owner) switch { View v => v, null => null, var o => new Label { Text = o.ToString() } };
            if (empty != null) layout.Children.Add(empty);
        }
    }
}
