/*
 * Shows one contact's details in a popup and lets the user email, call or text that contact
 * through the platform's email, phone dialer and SMS services. The constructor builds a view model
 * from the optional contact and binds the page to it. Each time the popup appears, the email,
 * phone and mobile links are shown only for fields that hold text. The tap handlers read the
 * address or number from the view model's SavedItem.
 */
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.ViewModels.Contacts;

namespace Jetty_Mobile.Views.Contacts;

public partial class ContactDetailsPopup : JettyPopupPage
{
    private ContactDetailPageViewModel _viewModel = new ContactDetailPageViewModel();

    public ContactDetailsPopup(UserModel? contact = null)
    {
        InitializeComponent();

        // The contact may be null and is passed to the view model as is.
        _viewModel = new ContactDetailPageViewModel(contact);

        BindingContext = _viewModel;
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();
        // This runs on every appearance, so the links follow the current EditItem values. A null
        // or empty field hides its link.
        EmailLink.IsVisible = !string.IsNullOrEmpty(_viewModel.EditItem.email);
        PhoneNumberLink.IsVisible = !string.IsNullOrEmpty(_viewModel.EditItem.phone);
        MobileNumberLink.IsVisible = !string.IsNullOrEmpty(_viewModel.EditItem.sms);
    }

    protected virtual async void OnEmailLinkTapped(object sender, EventArgs e)
    {
        try
        {
            // Where composing is unsupported, the tap does nothing and shows no message.
            if (Email.Default.IsComposeSupported)
            {
                string subject = "Jetty Mobile App Message";
                string body = "Sent From Jetty Mobile app";
                string[] recipients = new[] { _viewModel.SavedItem.email };

                var message = new Microsoft.Maui.ApplicationModel.Communication.EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    BodyFormat = Microsoft.Maui.ApplicationModel.Communication.EmailBodyFormat.PlainText,
                    To = new List<string>(recipients)
                };

                await Email.Default.ComposeAsync(message);
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and not rethrown, so they do not leave this async void handler.
            ErrLog.Log(ex);
        }
    }

    protected virtual void OnPhoneLinkTapped(object sender, EventArgs e)
    {
        try
        {
            if (PhoneDialer.Default.IsSupported)
            {
                PhoneDialer.Default.Open(_viewModel.SavedItem.phone);
            }
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }
    }

    private void OnBackButtonTapped(object sender, EventArgs args)
    {
        CloseMe();
    }
    private void OnMobileCall(object sender, TappedEventArgs e)
    {
        if (PhoneDialer.Default.IsSupported)
        {
            // The sms field is dialed as a voice number here.
            PhoneDialer.Default.Open(_viewModel.SavedItem.sms);
        }
    }
    private async void OnMobileSMS(object sender, TappedEventArgs e)
    {
        if (Sms.Default.IsComposeSupported)
        {
            string[] recipients = new[] { _viewModel.SavedItem.sms };
            // The body is empty, so the user writes the text in the platform composer.
            var textMessage = new SmsMessage("", recipients);

            await Sms.Default.ComposeAsync(textMessage);
        }
    }
    private async void OnPhoneSMS(object sender, TappedEventArgs e)
    {
        if (Sms.Default.IsComposeSupported)
        {
            // The phone field is used as the SMS recipient.
            string[] recipients = new[] { _viewModel.SavedItem.phone };
            var textMessage = new SmsMessage("", recipients);

            await Sms.Default.ComposeAsync(textMessage);
        }
    }

}
