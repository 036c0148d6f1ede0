// Stand-in for Microsoft.Maui.ApplicationModel.DataTransfer.Share (.NET MAUI Essentials): records share requests.
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.ApplicationModel.DataTransfer;

public class ShareRequestBase
{
    public string Title { get; set; }
    public Rect PresentationSourceBounds { get; set; } = Rect.Zero;
}

public class ShareTextRequest : ShareRequestBase
{
    public ShareTextRequest() { }
    public ShareTextRequest(string text) => Text = text;
    public ShareTextRequest(string text, string title) : this(text) => Title = title;

    public string Subject { get; set; }
    public string Text { get; set; }
    public string Uri { get; set; }
}

public interface IShare
{
    Task RequestAsync(ShareTextRequest request);
}

public static class Share
{
    public static IShare Default { get; } = new ShareImplementation();

    // stand-in: the share requests, oldest first
    public static List<ShareTextRequest> Requests { get; } = new();

    public static Task RequestAsync(ShareTextRequest request) => Default.RequestAsync(request);

    private sealed class ShareImplementation : IShare
    {
        /// <summary>
        /// Records the request and shows no share sheet, unlike MAUI.
        /// </summary>
        public Task RequestAsync(ShareTextRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);
            if (string.IsNullOrEmpty(request.Text) && string.IsNullOrEmpty(request.Uri))
                throw new ArgumentException("Both the text and uri are invalid. Make sure to include at least one of them in the request.");
            lock (Requests)
                Requests.Add(request);
            DeviceRecorder.Record($"Share.Request \"{request.Title}\" {request.Text ?? request.Uri}");
            return Task.CompletedTask;
        }
    }
}

public static class ShareExtensions
{
    public static Task RequestAsync(this IShare share, string text) => share.RequestAsync(new ShareTextRequest(text));
    public static Task RequestAsync(this IShare share, string text, string title) => share.RequestAsync(new ShareTextRequest(text, title));
}
