// Stand-in for Microsoft.Maui.Controls Image / ImageSource family / BoxView / ActivityIndicator / Brush / Shapes / HybridWebView (.NET MAUI): plain values; the web view runs no script.
using System.ComponentModel;
using System.Globalization;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls
{
    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image));
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(Image), Aspect.AspectFit);
        public static readonly BindableProperty IsOpaqueProperty = BindableProperty.Create(nameof(IsOpaque), typeof(bool), typeof(Image), false);
        public static readonly BindableProperty IsAnimationPlayingProperty = BindableProperty.Create(nameof(IsAnimationPlaying), typeof(bool), typeof(Image), false);
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public bool IsOpaque { get => (bool)GetValue(IsOpaqueProperty); set => SetValue(IsOpaqueProperty, value); }
        public bool IsAnimationPlaying { get => (bool)GetValue(IsAnimationPlayingProperty); set => SetValue(IsAnimationPlayingProperty, value); }
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element
    {
        public virtual bool IsEmpty => false;
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = _ => Task.FromResult(stream()) };
        public static ImageSource FromStream(Func<CancellationToken, Task<Stream>> stream) => new StreamImageSource { Stream = stream };
        /// <summary>
        /// Gives a file source that only carries the resource name and ignores resolvingType; MAUI
        /// instead returns a stream source that reads the embedded resource from the assembly of
        /// resolvingType.
        /// </summary>
        public static ImageSource FromResource(string resource, Type resolvingType = null) => new FileImageSource { File = resource };

        /// <summary>
        /// Only http and https strings become a UriImageSource here; MAUI treats any absolute URI
        /// whose scheme is not file as a URI source, so other schemes become file sources only in
        /// this stub.
        /// </summary>
        public static implicit operator ImageSource(string source) =>
            source == null ? null : Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme is "http" or "https" ? FromUri(uri) : FromFile(source);

        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
    }

    [TypeConverter(typeof(FileImageSourceConverter))]
    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource));
        public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
        public override bool IsEmpty => string.IsNullOrEmpty(File);
        public override string ToString() => "File: " + File;
        public static implicit operator FileImageSource(string file) => file == null ? null : new FileImageSource { File = file };
        public static implicit operator string(FileImageSource file) => file?.File;
    }

    public sealed class UriImageSource : ImageSource
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(UriImageSource));
        public Uri Uri { get => (Uri)GetValue(UriProperty); set => SetValue(UriProperty, value); }
        public bool CachingEnabled { get; set; } = true;
        public TimeSpan CacheValidity { get; set; } = TimeSpan.FromDays(1);
        public override bool IsEmpty => Uri == null;
        public override string ToString() => "Uri: " + Uri;
    }

    public sealed class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }
        public override bool IsEmpty => Stream == null;
        public override string ToString() => "Stream";
    }

    public class ImageSourceConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || sourceType == typeof(Uri);
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => value switch
        {
            string s => (ImageSource)s.Trim(),
            Uri u => ImageSource.FromUri(u),
            _ => throw new FormatException($"Cannot convert \"{value}\" into ImageSource"),
        };
    }

    public class FileImageSourceConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => new FileImageSource { File = ((string)value)?.Trim() };
    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(BoxView));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(BoxView), default(CornerRadius));
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ActivityIndicator), false);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ActivityIndicator));
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    [TypeConverter(typeof(BrushTypeConverter))]
    public abstract class Brush : Element
    {
        public static SolidColorBrush Transparent => new(Colors.Transparent);
        public static SolidColorBrush White => new(Colors.White);
        public static SolidColorBrush Black => new(Colors.Black);
        public abstract bool IsEmpty { get; }
        public static implicit operator Brush(Color color) => color == null ? null : new SolidColorBrush(color);
    }

    public class SolidColorBrush : Brush
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SolidColorBrush));
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public override bool IsEmpty => Color == null;
        public override bool Equals(object obj) => obj is SolidColorBrush b && Equals(b.Color, Color);
        public override int GetHashCode() => Color?.GetHashCode() ?? 0;
        public override string ToString() => Color?.ToArgbHex() ?? "";
    }

    public class BrushTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || sourceType == typeof(Color);
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => value switch
        {
            Color c => new SolidColorBrush(c),
            string s => new SolidColorBrush((Color)new Microsoft.Maui.Graphics.Converters.ColorTypeConverter().ConvertFromInvariantString(s)),
            _ => throw new FormatException($"Cannot convert \"{value}\" into Brush"),
        };
    }

    public class HybridWebView : View
    {
        public static readonly BindableProperty DefaultFileProperty = BindableProperty.Create(nameof(DefaultFile), typeof(string), typeof(HybridWebView), "index.html");
        public static readonly BindableProperty HybridRootProperty = BindableProperty.Create(nameof(HybridRoot), typeof(string), typeof(HybridWebView), "wwwroot");
        public string DefaultFile { get => (string)GetValue(DefaultFileProperty); set => SetValue(DefaultFileProperty, value); }
        public string HybridRoot { get => (string)GetValue(HybridRootProperty); set => SetValue(HybridRootProperty, value); }

        public event EventHandler<HybridWebViewRawMessageReceivedEventArgs> RawMessageReceived;

        // stand-in: the object given to SetInvokeJavaScriptTarget, the scripts asked for, the raw messages sent to the page
        public object InvokeJavaScriptTarget { get; private set; }
        public List<string> EvaluatedScripts { get; } = new();
        public List<string> SentRawMessages { get; } = new();
        // stand-in: optional answer for EvaluateJavaScriptAsync (default: null, no script runs)
        public Func<string, string> ScriptResponder { get; set; }

        public void SetInvokeJavaScriptTarget<T>(T target) where T : class => InvokeJavaScriptTarget = target;

        public Task<string> EvaluateJavaScriptAsync(string script)
        {
            EvaluatedScripts.Add(script);
            return Task.FromResult(ScriptResponder?.Invoke(script));
        }

        public void SendRawMessage(string rawMessage) => SentRawMessages.Add(rawMessage);

        // stand-in: lets the host play the page's side (a raw message from JavaScript)
        public void SendRawMessageReceived(string message) => RawMessageReceived?.Invoke(this, new HybridWebViewRawMessageReceivedEventArgs(message));
    }

    public class HybridWebViewRawMessageReceivedEventArgs : EventArgs
    {
        public HybridWebViewRawMessageReceivedEventArgs(string message) { Message = message; }
        public string Message { get; }
    }
}

namespace Microsoft.Maui.Controls.Shapes
{
    public abstract class Shape : View, IShape
    {
        public static readonly BindableProperty FillProperty = BindableProperty.Create(nameof(Fill), typeof(Brush), typeof(Shape));
        public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(Shape));
        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(Shape), 1d);
        public Brush Fill { get => (Brush)GetValue(FillProperty); set => SetValue(FillProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
    }

    public class RoundRectangle : Shape
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(RoundRectangle), new CornerRadius());
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class Rectangle : Shape { }
    public class Ellipse : Shape { }
}
