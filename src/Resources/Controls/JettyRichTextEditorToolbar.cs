namespace Jetty_Mobile.Resources.Controls;

/// <summary>
///     The formatting toolbar shown above a <see cref="JettyRichTextEditor"/>.
/// </summary>
public class JettyRichTextEditorToolbar : ContentView
{
    /// <summary>
    /// Adds no setup beyond a plain ContentView.
    /// </summary>
    public JettyRichTextEditorToolbar() : base()
    {
    }
}
