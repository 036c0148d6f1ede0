/*
 * Command message carrying the MAUI Color requested for the Android navigation bar background, set
 * at construction.
 */
using Microsoft.Maui.Graphics;

namespace Jetty_Mobile.Helpers.AppMessaging.Messages.Display
{
    public class SetAndroidNavigationBackgroundCommand : BaseMessage
    {
        #region Constructors

        public SetAndroidNavigationBackgroundCommand(Color newColor)
            : base()
        {
            NewColor = newColor;
        }

        #endregion Constructors




        #region Properties

        #region NewColor

        public Color NewColor { get; set; }

        #endregion NewColor

        #endregion Properties
    }
}
