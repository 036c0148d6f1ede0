/*
 * Code-behind for a XAML data template; the constructor loads its markup.
 */
using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Resources.Controls;

public partial class JettyCapsule : DataTemplate
{
    public JettyCapsule()
    {
        InitializeComponent();
    }
}
