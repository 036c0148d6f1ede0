/*
 * Single-line entry with a Done return key that shows the soft keyboard on focus. It hides the
 * keyboard when focus is lost or input is completed, and uses the app's grey background and text
 * colour.
 */
using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Resources.Controls;

public class JettyEntry : Entry
{
    public JettyEntry()
    {
        ReturnType = ReturnType.Done;
        Completed += OnCompleted;
        Focused += OnFocused;
        Unfocused += OnUnfocused;
        BackgroundColor = AppColors.LightGrayBackground;
        TextColor = AppColors.AppText;
    }

    private async void OnFocused(object sender, Microsoft.Maui.Controls.FocusEventArgs e)
    {
        await this.ShowSoftInputAsync(CancellationToken.None);
    }

    private async void OnUnfocused(object sender, Microsoft.Maui.Controls.FocusEventArgs e)
    {
        await this.HideSoftInputAsync(CancellationToken.None);
    }

    private async void OnCompleted(object sender, EventArgs e)
    {
        await this.HideSoftInputAsync(CancellationToken.None);
    }
} 
