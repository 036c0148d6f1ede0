using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Resources.Controls;

public partial class JettyCapsule
{
    public JettyCapsule()
    {
        InitializeComponent();
    }
}
