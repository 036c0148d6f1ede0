// Stand-in for Microsoft.Maui.Controls.Element / NavigableElement (.NET MAUI): parent/child tree, BindingContext inheritance, name scopes, the visual tree for the host.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls.Internals;

namespace Microsoft.Maui.Controls;

public abstract class Element : BindableObject, IElement, IVisualTreeElement
{
    public static readonly BindableProperty AutomationIdProperty = BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element));
    public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element));

    readonly List<BindableObject> _logical = new();
    readonly HashSet<BindableObject> _nonVisual = new();
    Element _parent;

    /// <summary>
    /// AutomationId can be set any number of times here, whereas MAUI throws
    /// InvalidOperationException when it is set a second time.
    /// </summary>
    public string AutomationId { get => (string)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }
    public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
    public string StyleId { get; set; }

    public Element Parent
    {
        get => _parent;
        set
        {
            if (_parent == value) return;
            OnPropertyChanging(nameof(Parent));
            _parent = value;
            if (value != null) SetInheritedBindingContext(this, value.BindingContext);
            OnParentSet();
            OnPropertyChanged(nameof(Parent));
        }
    }

    public event EventHandler ParentChanged;
    public event EventHandler<ElementEventArgs> ChildAdded;
    public event EventHandler<ElementEventArgs> ChildRemoved;

    protected virtual void OnParentSet() => ParentChanged?.Invoke(this, EventArgs.Empty);

    /// <summary>Logical children: the elements (and bindable objects) that inherit this element's BindingContext.</summary>
    public IReadOnlyList<Element> LogicalChildren => _logical.OfType<Element>().ToList();

    internal void AddLogicalChild(BindableObject child, bool visual = true)
    {
        if (child == null || _logical.Contains(child)) return;
        _logical.Add(child);
        if (!visual) _nonVisual.Add(child);
        if (child is Element e)
        {
            if (e._parent != null && e._parent != this) e._parent.RemoveLogicalChild(e);
            e.Parent = this;
            ChildAdded?.Invoke(this, new ElementEventArgs(e));
        }
        else SetInheritedBindingContext(child, BindingContext);
    }

    internal void RemoveLogicalChild(BindableObject child)
    {
        if (child == null || !_logical.Remove(child)) return;
        _nonVisual.Remove(child);
        if (child is Element e && e._parent == this)
        {
            e.Parent = null;
            ChildRemoved?.Invoke(this, new ElementEventArgs(e));
        }
    }

    internal override void PropagateBindingContext(object context)
    {
        foreach (var child in _logical.ToArray()) SetInheritedBindingContext(child, context);
    }

    /// <summary>The children the host sees; by default the visual logical children in order.</summary>
    internal virtual IEnumerable<Element> VisualChildren => _logical.Where(c => !_nonVisual.Contains(c)).OfType<Element>();

    public IReadOnlyList<IVisualTreeElement> GetVisualChildren() => VisualChildren.Where(c => c != null).Cast<IVisualTreeElement>().ToList();
    public IVisualTreeElement GetVisualParent() => Parent;

    public object FindByName(string name)
    {
        for (Element e = this; e != null; e = e.Parent)
        {
            var scope = NameScope.GetNameScope(e);
            if (scope != null) return scope.FindByName(name);
        }
        return null;
    }

    /// <summary>Walks this element and every logical descendant (depth first).</summary>
    internal IEnumerable<Element> Descendants()
    {
        yield return this;
        foreach (var c in _logical.OfType<Element>().ToArray())
            foreach (var d in c.Descendants()) yield return d;
    }
}

public class ElementEventArgs : EventArgs
{
    public ElementEventArgs(Element element) { Element = element; }
    public Element Element { get; }
}

public static class NameScopeExtensions
{
    /// <summary>
    /// An object found under the name but of another type gives default(T) here, whereas MAUI
    /// throws InvalidCastException.
    /// </summary>
    public static T FindByName<T>(this Element element, string name) => element.FindByName(name) is T t ? t : default;
}

/// <summary>A collection whose items become logical children of an owner (so they get its BindingContext).</summary>
internal sealed class ElementCollection<T> : ObservableCollection<T>
{
    readonly Element _owner;
    readonly bool _visual;
    public ElementCollection(Element owner, bool visual) { _owner = owner; _visual = visual; }

    protected override void InsertItem(int index, T item)
    {
        base.InsertItem(index, item);
        if (item is BindableObject b) _owner.AddLogicalChild(b, _visual);
    }

    protected override void RemoveItem(int index)
    {
        var old = this[index];
        base.RemoveItem(index);
        if (old is BindableObject b && !Contains(old)) _owner.RemoveLogicalChild(b);
    }

    protected override void SetItem(int index, T item)
    {
        var old = this[index];
        base.SetItem(index, item);
        if (old is BindableObject ob) _owner.RemoveLogicalChild(ob);
        if (item is BindableObject b) _owner.AddLogicalChild(b, _visual);
    }

    protected override void ClearItems()
    {
        var olds = this.ToArray();
        base.ClearItems();
        foreach (var o in olds) if (o is BindableObject b) _owner.RemoveLogicalChild(b);
    }
}

public abstract class NavigableElement : Element
{
    public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement),
        propertyChanged: (b, o, n) => { (o as Style)?.UnApply(b); (n as Style)?.ApplyTo(b); });

    public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }

    public INavigation Navigation => NavigationPage.NavigationFor(this);
}
