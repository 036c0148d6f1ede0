/*
 * Shows a popup message styled by its ToastStyle and closes it on its own after a delay. The delay
 * starts once the appearing animation has finished. Error toasts get a thicker border and error
 * colors, and every other style gets the normal colors. The page is its own binding source, so the
 * XAML reads these style-dependent properties directly.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Mopups.Pages;
using System.Threading.Tasks;

namespace Jetty_Mobile.Views.Common;

public partial class ToastPopup : JettyPopupPage
{
    #region Public Properties

    /// <summary>
    /// An Error toast gets a border width of 2, and any other style gets 1.
    /// </summary>
    public double FrameBorderWidth { get => ToastType == ToastStyle.Error ? 2 : 1; }
    public Color FrameBackgroundColor { get => ToastType == ToastStyle.Error ? AppColors.ToastErrorBackground : AppColors.ToastBackground; }
    public Color FrameBorderColor { get => ToastType == ToastStyle.Error ? AppColors.ToastErrorBorder : AppColors.ToastBorder; }
    public Color MessageTextColor { get => ToastType == ToastStyle.Error ? AppColors.ErrorText : AppColors.AppText; }

    /// <summary>
    /// The derived color and width properties have no fields of their own, so the setter raises
    /// change notices for them and bindings re-read them.
    /// </summary>
    public ToastStyle ToastType { get => _toastType; set { SetValue(ref _toastType, value); OnPropertyChanged(nameof(MessageTextColor)); OnPropertyChanged(nameof(FrameBorderColor)); OnPropertyChanged(nameof(FrameBorderWidth)); } }
    public string MessageText { get => _messageText; set => SetValue(ref _messageText, value); }

    #endregion

    #region Member Variables

    ToastStyle _toastType = ToastStyle.Information;
    string _messageText = string.Empty;
    int _displayMillis = 3000;

    #endregion

    #region Constructors

    public ToastPopup(string messageText, ToastStyle toastType = ToastStyle.Information, int displayMillis = 3000)
    {
        MessageText = messageText;
        ToastType = toastType;
        _displayMillis = displayMillis;
        // The binding context is set before InitializeComponent, so the XAML bindings resolve
        // against these already-assigned properties as soon as they are created.
        BindingContext = this;
        InitializeComponent();
    }

    #endregion

    #region Page Overrides

    protected override async Task OnAppearingAnimationEndAsync()
    {
        await base.OnAppearingAnimationEndAsync();
        // This call is not awaited, so the override returns at once while the countdown runs. With
        // the default 3000 ms, the toast closes about three seconds after its animation ends.
        WaitAndClose();
    }

    private async void WaitAndClose()
    {
        await Task.Delay(_displayMillis);
        CloseMe();
    }

    #endregion

    #region UI Event Handlers

    void OnFrameSizeChanged(object sender, EventArgs e)
    {
        // For example, with _screenWidth of 400, a frame 360 or wider is requested back down to
        // 300.
        if (Width >= _screenWidth * .9)
        {
            WidthRequest = _screenWidth * .75;
        }
    }

    #endregion
}
