/*
 * A Telerik ListViewTemplateCell subclass that adds nothing beyond its own type.
 */
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.Resources.Controls;

public class JettyListViewTemplateCell : ListViewTemplateCell
{
    public JettyListViewTemplateCell() : base()
    {
    }
}
