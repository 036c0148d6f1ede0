/*
 * Message with no payload, signalling that the keyboard was hidden; only the inherited Sender is
 * carried.
 */
namespace Jetty_Mobile.Helpers.AppMessaging.Messages.Common
{
    public class KeyboardHiddenNotification : BaseMessage
    {
        #region Constructors

        public KeyboardHiddenNotification()
        {
        }

        #endregion Constructors
    }
}
