/*
 * Derives from the Telerik accordion item header, whose constructor only defers to the base.
 */
using Telerik.Maui.Controls;

namespace Jetty_Mobile.Resources.Controls
{
    class JettyAccordionItemHeader : AccordionItemHeader
    {
        public JettyAccordionItemHeader() : base()
        {
        }
    }
}
