/*
 * Binds the page to itself so LogoWidth follows the allocated width: a phone uses width / 1.25,
 * other idioms width / 4.
 */
namespace Jetty_Mobile.Views.Splash;

public partial class SplashPage : JettyContentPage
{
    #region Bindable Properties
    public double LogoWidth
    {
        get => _logoWidth;
        set => SetValue(ref _logoWidth,value);
    }
    private double _logoWidth = _screenWidth / (DeviceInfo.Idiom == DeviceIdiom.Phone ? 1.25 : 4);
    #endregion

    public SplashPage()
    {
        InitializeComponent();
		BindingContext = this;
    }
    protected override void OnSizeAllocated(double width, double height)
    {
		base.OnSizeAllocated(width, height);
        // Recomputed on each size allocation, so a 400-wide phone gives a 320-wide logo.
        LogoWidth = width / (DeviceInfo.Idiom == DeviceIdiom.Phone ? 1.25 : 4);
    }
}
