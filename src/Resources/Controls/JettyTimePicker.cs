/*
 * Subclass of TimePicker with an empty constructor and no added behavior.
 */
namespace Jetty_Mobile.Resources.Controls;

using Microsoft.Maui.Controls;
public class JettyTimePicker : TimePicker
{
    public JettyTimePicker() : base()
    {
    }
}
