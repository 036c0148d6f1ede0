/*
 * Picker that shows its text in the placeholder colour while nothing is selected. It switches to
 * the normal text colour once an item is chosen, and rechecks on every SelectedIndex change.
 */
using Jetty_Mobile.Helpers.Constants;
using System.ComponentModel;

namespace Jetty_Mobile.Resources.Controls;

public class JettyPicker : Picker
{
    /// <summary>
    /// Bindable icon name, empty by default; this class only stores it for styles or bindings to
    /// read.
    /// </summary>
    public static readonly BindableProperty TurndownIconProperty =
        BindableProperty.Create(nameof(TurndownIcon), typeof(string), typeof(JettyPicker), string.Empty);

    public string TurndownIcon
    {
        get => (string)GetValue(TurndownIconProperty);
        set => SetValue(TurndownIconProperty, value);
    }
    public JettyPicker()
    {
        // With no selection yet, SelectedIndex is -1, so the picker starts in the placeholder
        // colour.
        TextColor = SelectedIndex == -1 ? AppColors.Placeholder : AppColors.AppText;
        BackgroundColor = AppColors.LightGrayBackground;
        PropertyChanged += OnPropertyChanged;
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if(e.PropertyName == SelectedIndexProperty.PropertyName)
        {
            TextColor = SelectedIndex == -1 ? AppColors.Placeholder : AppColors.AppText;
        }
    }
} 
