/*
 * Base for app messages, carrying an optional Sender object that stays null unless the publisher
 * sets it.
 */
namespace Jetty_Mobile.Helpers.AppMessaging.Messages
{
    public class BaseMessage
    {
        #region Constructors

        public BaseMessage()
        {
        }

        #endregion Constructors




        #region Properties

        #region Sender

        public object Sender { get; set; } = null;

        #endregion Sender

        #endregion Properties
    }
}
