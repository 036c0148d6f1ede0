/*
 * A resource dictionary whose styles come from its XAML, loaded at construction.
 */
namespace Jetty_Mobile.Resources.Styles.Login;

public partial class LoginPageStyle : ResourceDictionary
{
    public LoginPageStyle()
    {
        InitializeComponent();
    }
}
