/*
 * A BoxView subclass whose constructor only loads its XAML-defined component.
 */
namespace Jetty_Mobile.Resources.Controls;

public partial class HorizontalSeparator : BoxView
{
    public HorizontalSeparator() => InitializeComponent();
}
