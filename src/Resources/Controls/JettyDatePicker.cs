/*
 * Date picker subclass whose empty constructor keeps the base behaviour unchanged.
 */
namespace Jetty_Mobile.Resources.Controls;

public class JettyDatePicker : DatePicker
{
    public JettyDatePicker()
    {
    }
}
