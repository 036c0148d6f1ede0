/*
 * Subclass of Switch that adds no behavior to the base control.
 */
namespace Jetty_Mobile.Resources.Controls;

using Microsoft.Maui.Controls;

public class JettySwitch : Switch
{
    public JettySwitch() : base()
    {
    }
}
