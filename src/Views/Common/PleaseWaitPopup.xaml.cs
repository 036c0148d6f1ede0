using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Mopups.Pages;

namespace Jetty_Mobile.Views.Common;

/// <summary>
/// Popup window contains of a "Please Wait" text, used
/// to hide the UI until initial loading is done.
/// </summary>
public partial class PleaseWaitPopup : JettyPopupPage
{
    public string PleaseWaitText
    {
        get => _pleaseWaitText;
        set
        {
            _pleaseWaitText = value;
            OnPropertyChanged(null);
        }
    }
    private string _pleaseWaitText;

    /// <summary>
    /// Display the Please Wait Popup
    /// </summary>
    /// <param name="pleaseWaitText">If left empty, the app will use the default app-generic PleaseWait text</param>
    public PleaseWaitPopup(string pleaseWaitText = null)
    {
        PleaseWaitText = pleaseWaitText == null ? Jetty_Mobile.Resources.Localization.AppStrings.PleaseWait : pleaseWaitText;

        InitializeComponent();

        BindingContext = this;
    }
}
