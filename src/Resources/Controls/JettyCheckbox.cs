/*
 * Checkbox whose constructor applies the app's shared checkbox colour.
 */
using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Resources.Controls;

public class JettyCheckbox : CheckBox
{
    public JettyCheckbox()
    {
        Color = AppColors.JettyCheckboxColor;
    }
}
