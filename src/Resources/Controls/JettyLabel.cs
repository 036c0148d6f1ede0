/*
 * Label whose constructor sets the app's darker grey text colour.
 */
using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Resources.Controls;

public class JettyLabel : Label
{
    public JettyLabel()
    {
        TextColor = AppColors.DarkerGrayText;
    }
}
