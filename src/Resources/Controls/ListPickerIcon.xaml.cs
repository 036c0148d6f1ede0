/*
 * Image subclass whose setup comes from its XAML through InitializeComponent.
 */
namespace Jetty_Mobile.Resources.Controls;

public partial class ListPickerIcon : Image
{
    public ListPickerIcon()
    {
        InitializeComponent();
    }
}
