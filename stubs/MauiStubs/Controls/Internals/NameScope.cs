// Stand-in for Microsoft.Maui.Controls.Internals.INameScope / NameScope (.NET MAUI): x:Name lookup per XAML root or template.
namespace Microsoft.Maui.Controls.Internals;

public interface INameScope
{
    object FindByName(string name);
    void RegisterName(string name, object scopedElement);
}

public class NameScope : INameScope
{
    public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);

    readonly Dictionary<string, object> _names = new();

    public object FindByName(string name) => _names.TryGetValue(name, out var o) ? o : null;

    public void RegisterName(string name, object scopedElement)
    {
        if (_names.ContainsKey(name)) throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope");
        _names[name] = scopedElement;
    }

    public void UnregisterName(string name) => _names.Remove(name);

    public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
    public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);
}
