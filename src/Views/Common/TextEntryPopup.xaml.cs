/*
 * Shows a popup that asks for one piece of text and binds its own properties as the view model.
 * Closing it sends a TextEnteredNotification through the messenger, with the typed text for OK and
 * null for Cancel.
 */
using System.Threading.Tasks;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;

namespace Jetty_Mobile.Views.Common;

public partial class TextEntryPopup : JettyPopupPage
{
    private string _textValue = string.Empty;
    private string _popupTitle = string.Empty;

    public bool OkIsEnabled {
        get => !string.IsNullOrEmpty(TextValue);
    }

    public string TextValue {
        get => _textValue;
        set
        {
            SetValue(ref _textValue, value);
            // OkIsEnabled is computed from TextValue, so its change must be raised here too, or
            // bound controls keep a stale enabled state.
            OnPropertyChanged(nameof(OkIsEnabled));
        }
    }

    public string PopupTitle {
        get => _popupTitle;
        set => SetValue(ref _popupTitle, value);
    }

    public TextEntryPopup(string title)
	{
        PopupTitle = title;

        InitializeComponent();

        BindingContext = this;
    }

    protected override async Task OnAppearingAnimationEndAsync()
    {
        await base.OnAppearingAnimationEndAsync();
    }

    private void OnNameEnteredTextChanged(object sender, TextChangedEventArgs e)
    {

    }

    private void OnCancelClicked(object sender, EventArgs e)
    {
        // Null marks a cancelled entry, so listeners can tell it apart from entered text.
        _messenger.Send(new TextEnteredNotification(null), this);
        CloseMe();
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        _messenger.Send(new TextEnteredNotification(TextValue), this);
        CloseMe();
    }
}
