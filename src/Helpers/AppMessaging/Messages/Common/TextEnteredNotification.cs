/*
 * Message carrying entered text. The constructor turns null into an empty string and records
 * whether any text was given.
 */
namespace Jetty_Mobile.Helpers.AppMessaging.Messages.Common
{
    public class TextEnteredNotification : BaseMessage
    {
        #region Constructors

        public TextEnteredNotification(string textValue = null)
            : base()
        {
            // Null and empty are treated alike, giving WasEntered false and an empty TextValue. A
            // whitespace string counts as entered.
            WasEntered = !string.IsNullOrEmpty(textValue);
            TextValue = string.IsNullOrEmpty(textValue) ? string.Empty : textValue;
        }

        #endregion Constructors




        #region Properties

        #region WasEntered

        public bool WasEntered { get; set; } = false;

        #endregion WasEntered

        #region TextValue

        public string TextValue { get; set; } = string.Empty;

        #endregion TextValue

        #endregion Properties
    }
}
