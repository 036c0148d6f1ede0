/*
 * A RadRichTextEditor subclass that adds no behaviour of its own.
 */
using Telerik.Maui.Controls;

namespace Jetty_Mobile.Resources.Controls;

public class JettyRichTextEditor : RadRichTextEditor
{
    public JettyRichTextEditor() : base()
    {
    }
}
