namespace Jetty_Mobile.Resources.Controls;

/// <summary>
///     A drawer at the bottom of a list page.
/// </summary>
public class BottomDrawer : ContentView
{
    /// <summary>
    /// Adds nothing to ContentView; its look comes from the content placed in it.
    /// </summary>
    public BottomDrawer() : base()
    {
    }
}
