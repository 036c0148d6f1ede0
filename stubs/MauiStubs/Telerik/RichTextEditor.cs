// Stand-in for Telerik UI for .NET MAUI RadRichTextEditor and Telerik.Maui.Controls.RichTextEditor.RichTextSource: keeps the HTML it is given.
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls.RichTextEditor;

namespace Telerik.Maui.Controls.RichTextEditor
{
    public class RichTextSource
    {
        internal string Html { get; private init; }

        public static RichTextSource FromString(string htmlString) => new() { Html = htmlString ?? string.Empty };
    }
}

namespace Telerik.Maui.Controls
{
    public class RadRichTextEditor : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(RichTextSource), typeof(RadRichTextEditor),
            propertyChanged: (b, _, n) => ((RadRichTextEditor)b).Html = (n as RichTextSource)?.Html ?? string.Empty);

        public RichTextSource Source { get => (RichTextSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        // stand-in: the document as HTML (what the user would have typed can be set here)
        public string Html { get; set; } = string.Empty;

        public Task<string> GetHtmlAsync() => Task.FromResult(Html);
    }
}
