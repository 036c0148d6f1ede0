using Jetty_Mobile.Helpers.Views;

namespace Jetty_Mobile.Platforms.Android
{
    /// <summary>
    /// The Android handler that MauiProgram registers for <see cref="JettyViewCell"/>: a selected row is drawn
    /// in the cell's <see cref="JettyViewCell.SelectedBackgroundColor"/> instead of the platform's highlight.
    /// Nothing is drawn in this build, so it is a plain class (no ViewCellRenderer to derive from).
    /// </summary>
    public class JettyViewCellHandler
    {
    }
}
