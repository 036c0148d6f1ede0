namespace Jetty_Mobile.Resources.Controls
{
    /// <summary>
    /// This event class is fired when the user changes the selection content (position and/or text length currently selected)
    /// </summary>
    public class JettyQuillSelectionChangeArgs : EventArgs
    {
        public int Index { get; set; }
        public int Length { get; set; }
        public string Text { get; set; }


        /// <summary>
        /// Leaves Text null and Index and Length at zero, unlike the other constructor.
        /// </summary>
        public JettyQuillSelectionChangeArgs()
        {

        }

        /// <summary>
        /// Omitting length and text gives a zero-length selection with empty Text.
        /// </summary>
        public JettyQuillSelectionChangeArgs(int index, int length = 0, string text = "")
        {
            Index = index;
            Length = length;
            Text = text;
        }
    }
}
