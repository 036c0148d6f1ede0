/*
 * Adds a bindable SelectedBackgroundColor to ViewCell, defaulting to white with one-way binding,
 * so list cells can take a selected color from markup or a binding.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Jetty_Mobile.Helpers.Views;

public class JettyViewCell : ViewCell
{
    public static readonly BindableProperty SelectedBackgroundColorProperty =
        BindableProperty.Create(
            nameof(SelectedBackgroundColor),
            typeof(Color),
            typeof(JettyViewCell),
            Colors.White,
            defaultBindingMode: BindingMode.OneWay);

    public Color SelectedBackgroundColor
    {
        get => (Color)GetValue(SelectedBackgroundColorProperty);
        set => SetValue(SelectedBackgroundColorProperty, value);
    }
}
