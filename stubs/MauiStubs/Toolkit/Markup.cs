// Stand-in for CommunityToolkit.Maui.Markup (Bind and the Grid Row/Column helpers): fluent wrappers over SetBinding and Grid's attached properties.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Markup;

public static class BindableObjectExtensions
{
    public static TBindable Bind<TBindable>(this TBindable bindable, BindableProperty targetProperty, string path = Binding.SelfPath,
        BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null,
        object source = null, object targetNullValue = null, object fallbackValue = null) where TBindable : BindableObject
    {
        bindable.SetBinding(targetProperty, new Binding(path, mode, converter, converterParameter, stringFormat, source)
        {
            TargetNullValue = targetNullValue,
            FallbackValue = fallbackValue,
        });
        return bindable;
    }
}

public static class GridRowColumnExtensions
{
    public static TBindable Row<TBindable>(this TBindable bindable, int row) where TBindable : BindableObject
    {
        Grid.SetRow(bindable, row);
        return bindable;
    }

    public static TBindable Column<TBindable>(this TBindable bindable, int column) where TBindable : BindableObject
    {
        Grid.SetColumn(bindable, column);
        return bindable;
    }

    public static TBindable RowSpan<TBindable>(this TBindable bindable, int span) where TBindable : BindableObject
    {
        Grid.SetRowSpan(bindable, span);
        return bindable;
    }

    public static TBindable ColumnSpan<TBindable>(this TBindable bindable, int span) where TBindable : BindableObject
    {
        Grid.SetColumnSpan(bindable, span);
        return bindable;
    }
}
