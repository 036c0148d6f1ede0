/*
 * Command message carrying the MAUI Color requested for the Android status bar, set at
 * construction.
 */
using Microsoft.Maui.Graphics;

namespace Jetty_Mobile.Helpers.AppMessaging.Messages.Display
{
    public class SetAndroidStatusBarColorCommand : BaseMessage
    {
        #region Constructors

        public SetAndroidStatusBarColorCommand(Color newColor)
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
