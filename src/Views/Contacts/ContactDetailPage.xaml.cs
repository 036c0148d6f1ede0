/*
 * Shows a single contact's details through a ContactDetailPageViewModel built from an optional
 * UserModel, and launches the device's email composer, phone dialer or SMS composer from tapped
 * links. Each launcher first checks that the capability is supported and shows an alert otherwise.
 * Every launcher reads its address or number from the view model's SavedItem, so the contact
 * values it uses are the saved ones, not the ones being edited. Text edits keep the name on the
 * edited copy and the saved copy in step.
 */
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.ViewModels.Contacts;

namespace Jetty_Mobile.Views.Contacts;

public partial class ContactDetailPage : BaseDetailPage<UserModel, ContactDetailPageViewModel>
{
    public ContactDetailPage(UserModel? contact = null)
    {
        InitializeComponent();

        // The contact may be null, and it is handed to the view model unchanged; every handler
        // below reads _viewModel, so it must be assigned here before any tap can arrive.
        _viewModel = new ContactDetailPageViewModel(contact);

        // This is set after InitializeComponent so the bindings declared in XAML resolve against
        // this view model.
        BindingContext = _viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }


    /// <summary>
    /// Any exception from building or opening the composer is caught and logged, so it does not
    /// escape this async void handler.
    /// </summary>
    protected virtual async void OnEmailLinkTapped(object sender, EventArgs e)
    {
        try
        {
            if (Email.Default.IsComposeSupported)
            {
                string subject = "Jetty Mobile App Message";
                string body = "Sent From Jetty Mobile app";
                // The single recipient is the saved contact's email address.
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
            else
            {
                await App.DisplayAlert("Email Unavailable", "Unable to send email at this time. Please check your device Setting and ensure that you allow this app to send email.", "OK");
            }
        }
        catch (Exception ex)
        {
            Helpers.ErrorLog.ErrLog.Log(ex);
        }
    }

    /// <summary>
    /// This dials the saved phone field; PhoneDialer.Open is synchronous, and the only awaited call
    /// is the alert shown when dialing is unsupported.
    /// </summary>
    protected virtual async void OnPhoneLinkTapped(object sender, EventArgs e)
    {
        try
        {
            if (PhoneDialer.Default.IsSupported)
            {
                PhoneDialer.Default.Open(_viewModel.SavedItem.phone);
            }
            else
            {
                await App.DisplayAlert("Unable to Call", "Unable to place a call at this time. Please check your device Setting and ensure that you allow this app to access the phone.", "OK");
            }
        }
        catch (Exception ex)
        {
            Helpers.ErrorLog.ErrLog.Log(ex);
        }
    }

    /// <summary>
    /// This dials the saved sms field rather than the phone field, and it has no exception
    /// handling.
    /// </summary>
    private async void OnMobileCall(object sender, TappedEventArgs e)
    {
        if (PhoneDialer.Default.IsSupported)
        {
            PhoneDialer.Default.Open(_viewModel.SavedItem.sms);
        }
        else
        {
            await App.DisplayAlert("Unable to Call", "Unable to place a call at this time. Please check your device Setting and ensure that you allow this app to access the phone.", "OK");
        }
    }
    private async void OnMobileSMS(object sender, TappedEventArgs e)
    {
        if (Sms.Default.IsComposeSupported)
        {
            string[] recipients = new[] { _viewModel.SavedItem.sms };
            // The body is empty, so the user writes the whole message in the system composer.
            var textMessage = new SmsMessage("", recipients);

            await Sms.Default.ComposeAsync(textMessage);
        }
        else
        {
            await App.DisplayAlert("Unable to Send Text", "Unable to send SMS Text Messages at this time. Please check your device Setting and ensure that you allow this app to access SMS.", "OK");
        }
    }
    /// <summary>
    /// This matches OnMobileSMS, except that the recipient is the saved phone field instead of sms.
    /// </summary>
    private async void OnPhoneSMS(object sender, TappedEventArgs e)
    {
        if (Sms.Default.IsComposeSupported)
        {
            string[] recipients = new[] { _viewModel.SavedItem.phone };
            var textMessage = new SmsMessage("", recipients);

            await Sms.Default.ComposeAsync(textMessage);
        }
        else
        {
            await App.DisplayAlert("Unable to Send Text", "Unable to send SMS Text Messages at this time. Please check your device Setting and ensure that you allow this app to access SMS.", "OK");
        }
    }

    /// <summary>
    /// After the base handling runs, the edited copy's name is rebuilt from FullName and copied to
    /// SavedItem, so the saved contact shows a renamed contact at once.
    /// </summary>
    private void OnDataChanged(object sender, TextChangedEventArgs e)
    {
        base.OnDataChanged(sender, e);

        _viewModel.EditItem.name = _viewModel.EditItem.FullName;
        _viewModel.SavedItem.name = _viewModel.EditItem.name;
    }

}
