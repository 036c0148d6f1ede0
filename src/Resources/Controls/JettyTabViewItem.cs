/*
 * Subclass of Telerik's TabViewItem with an empty constructor and no added behavior.
 */
namespace Jetty_Mobile.Resources.Controls;

using Telerik.Maui.Controls;

internal class JettyTabViewItem : TabViewItem
{
    public JettyTabViewItem()
    {
    }
}
