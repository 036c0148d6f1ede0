/*
 * Multi-line editor that shows the soft keyboard on focus and hides it when focus is lost or input
 * is completed. It raises a start-editing event after the show request and an end-editing event
 * before each hide request. Both events carry a Successful result and a "Keyboard" or "NoKeyboard"
 * message.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Events;

namespace Jetty_Mobile.Resources.Controls;

public class JettyEditor : Editor
{
    public event EventHandler<JettyEventArgs> OnStartEditingText;
    public event EventHandler<JettyEventArgs> OnEndEditingText;

    public JettyEditor()
    {
        Completed += OnCompleted;
        Focused += OnFocused;
        Unfocused += OnUnfocused;
        BackgroundColor = AppColors.LightGrayBackground;
        TextColor = AppColors.AppText;
    }

    ~JettyEditor()
    {
        Completed -= OnCompleted;
        Focused -= OnFocused;
        Unfocused -= OnUnfocused;
    }

    private void RaiseOnStartEditingText()
    {
        JettyEventArgs args = new JettyEventArgs
        {
            EventResults = JettyEventResults.Successful
        };

        // The keyboard state is sampled at raise time, so the message reports what is on screen at
        // that moment.
        if (this.IsSoftInputShowing())
        {
            args.Message = "Keyboard";
        }
        else
        {
            args.Message = "NoKeyboard";
        }

        OnStartEditingText?.Invoke(this, args);
    }

    private void RaiseOnEndEditingText()
    {
        JettyEventArgs args = new JettyEventArgs
        {
            EventResults = JettyEventResults.Successful
        };

        if (this.IsSoftInputShowing())
        {
            args.Message = "Keyboard";
        }
        else
        {
            args.Message = "NoKeyboard";
        }

        OnEndEditingText?.Invoke(this, args);
    }

    private async void OnFocused(object sender, Microsoft.Maui.Controls.FocusEventArgs e)
    {
        await this.ShowSoftInputAsync(CancellationToken.None);
        // Raised only after the show request is awaited, so subscribers see the keyboard state
        // that follows that request.
        RaiseOnStartEditingText();
    }

    private async void OnUnfocused(object sender, Microsoft.Maui.Controls.FocusEventArgs e)
    {
        // The end event is raised before hiding, so its message reflects the keyboard state before
        // the hide request.
        RaiseOnEndEditingText();
        await this.HideSoftInputAsync(CancellationToken.None);
    }

    private async void OnCompleted(object sender, EventArgs e)
    {
        RaiseOnEndEditingText();
        await this.HideSoftInputAsync(CancellationToken.None);
    }
}
