/*
 * Derives from the Telerik accordion item and adds no members, so it behaves exactly like the
 * base.
 */
using Telerik.Maui.Controls;

namespace Jetty_Mobile.Resources.Controls;

class JettyAccordionItem : AccordionItem
{

    public JettyAccordionItem() : base()
    {
    }
}
