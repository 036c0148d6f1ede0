/*
 * Keeps one shared please-wait popup on screen while nested operations run, using a static counter
 * of show and hide calls. The first show pushes the popup, and later shows only raise the count. A
 * hide lowers the count and removes the popup once it reaches zero. A forced hide clears the count
 * and removes the popup at any level. Exceptions are logged and not rethrown.
 */
using Jetty_Mobile.Helpers.ErrorLog;
using Mopups.Services;

namespace Jetty_Mobile.Views.Common;

public static class WaitNotificationManager
{
    #region Member Variables

    public static PleaseWaitPopup _pleaseWaitPopup;
    public static int nestLevel = 0;

    #endregion

    #region Public Methods

    /// <summary>
    /// The message is used only when the popup is created, so messages passed to nested calls are
    /// not displayed.
    /// </summary>
    public static async Task ShowPleaseWait(string task, string message = null)
    {
        try
        {
            nestLevel++;
            if (_pleaseWaitPopup == null)
            {
                _pleaseWaitPopup = new PleaseWaitPopup(message);
                await MopupService.Instance.PushAsync(_pleaseWaitPopup);
            }
            else
            {
                // When the popup is already up, the call waits one second instead of pushing a
                // second copy.
                await Task.Delay(1000);
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so a failed push never reaches the caller.
            ErrLog.Log(ex, "C:\\source\\Jetty_Mobile\\Development\\DevUser\\Jetty_Mobile\\Views\\Common\\WaitNotificationManager.cs", "ShowPleaseWait", false);
        }
    }

    public static async Task HidePleaseWait(string task)
    {
        try
        {
            nestLevel--;
            // Clamping keeps extra hides from leaving a negative count. For example, one show
            // followed by two hides ends at 0 rather than -1, so the next show still pushes a
            // popup.
            if (nestLevel < 0)
            {
                nestLevel = 0;
            }
            // After two shows and one hide the count is 1 and the popup stays up. The second hide
            // brings it to 0 and removes the popup.
            if (_pleaseWaitPopup != null && nestLevel == 0)
            {
                await MopupService.Instance.RemovePageAsync(_pleaseWaitPopup, false);
                // Clearing the reference lets the next show create and push a fresh popup.
                _pleaseWaitPopup = null;
            }
            else
            {
                await Task.Delay(1000);
            }
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex, "C:\\source\\Jetty_Mobile\\Development\\DevUser\\Jetty_Mobile\\Views\\Common\\WaitNotificationManager.cs", "HidePleaseWait", false);
        }
    }

    public static async Task ForceHidePleaseWait(string task)
    {
        try
        {
            // After this reset, hides from operations that are still running are clamped at zero.
            nestLevel = 0;
            if (_pleaseWaitPopup != null)
            {
                await MopupService.Instance.RemovePageAsync(_pleaseWaitPopup, false);
                _pleaseWaitPopup = null;
            }
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex, "C:\\source\\Jetty_Mobile\\Development\\DevUser\\Jetty_Mobile\\Views\\Common\\WaitNotificationManager.cs", "ForceHidePleaseWait", false);
        }
    }

    #endregion
}
