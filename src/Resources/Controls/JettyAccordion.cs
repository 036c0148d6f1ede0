/*
 * Subclasses the Telerik accordion, adding nothing beyond a constructor that calls the base.
 */
using Telerik.Maui.Controls;

namespace Jetty_Mobile.Resources.Controls;

class JettyAccordion : RadAccordion
{
    public JettyAccordion() : base()
    {
    }
}
