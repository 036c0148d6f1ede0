/*
 * An image control whose appearance comes from its XAML, loaded at construction.
 */
namespace Jetty_Mobile.Resources.Controls;

public partial class DeleteListItemIcon : Image
{
    public DeleteListItemIcon()
    {
        InitializeComponent();
    }
}
