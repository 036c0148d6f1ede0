/*
 * Message with no payload, signalling that the keyboard was shown; only the inherited Sender is
 * carried.
 */
namespace Jetty_Mobile.Helpers.AppMessaging.Messages.Common
{
    public class KeyboardShownNotification : BaseMessage
    {
        #region Constructors

        public KeyboardShownNotification()
        {
        }

        #endregion Constructors
    }
}
