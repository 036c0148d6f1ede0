/*
 * Declares a class with no fields and only a do-nothing constructor.
 */
namespace Jetty_Mobile.Helpers.Extensions
{
    public class NavigationExtension
    {
        public NavigationExtension()
        {
        }
    }
}
