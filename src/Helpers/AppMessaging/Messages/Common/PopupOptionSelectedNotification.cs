/*
 * Message reporting which popup option was chosen, where PopupOption.None means no choice.
 */
using Jetty_Mobile.Helpers.Enums;

namespace Jetty_Mobile.Helpers.AppMessaging.Messages.Common
{
    public class PopupOptionSelectedNotification : BaseMessage
    {
        private PopupOption _optionSelected = PopupOption.None;




        #region Constructors

        public PopupOptionSelectedNotification(PopupOption optionSelected = PopupOption.None)
            : base()
        {
            // Assigning through the property rather than the field means WasSelected is computed
            // for the constructor argument too.
            OptionSelected = optionSelected;
        }

        #endregion Constructors




        #region Properties

        #region OptionSelected

        public PopupOption OptionSelected
        {
            get => _optionSelected;
            set 
            { 
                _optionSelected = value;
                // Each set keeps WasSelected in step: true for any value other than None.
                // WasSelected can still be assigned on its own afterwards.
                WasSelected = value != PopupOption.None;
            }
        }

        #endregion OptionSelected

        #region WasSelected

        public bool WasSelected { get; set; } = false;

        #endregion WasSelected

        #endregion Properties
    }
}
