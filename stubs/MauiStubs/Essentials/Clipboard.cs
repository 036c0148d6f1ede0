// Stand-in for Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard (.NET MAUI Essentials): an in-memory clipboard.
using Microsoft.Maui.Devices;

namespace Microsoft.Maui.ApplicationModel.DataTransfer;

public interface IClipboard
{
    bool HasText { get; }
    Task SetTextAsync(string text);
    Task<string> GetTextAsync();
    event EventHandler<EventArgs> ClipboardContentChanged;
}

public static class Clipboard
{
    public static IClipboard Default { get; } = new ClipboardImplementation();

    // stand-in: what the clipboard holds (the host may set it as the user copying text)
    public static string Text { get; set; }

    public static bool HasText => Default.HasText;
    public static Task SetTextAsync(string text) => Default.SetTextAsync(text);
    public static Task<string> GetTextAsync() => Default.GetTextAsync();

    private sealed class ClipboardImplementation : IClipboard
    {
        public bool HasText => !string.IsNullOrEmpty(Text);

        public event EventHandler<EventArgs> ClipboardContentChanged;

        /// <summary>
        /// Stores the text in process memory only, not the system clipboard, and raises
        /// ClipboardContentChanged itself.
        /// </summary>
        public Task SetTextAsync(string text)
        {
            Text = text;
            DeviceRecorder.Record($"Clipboard.SetText {text}");
            ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task<string> GetTextAsync() => Task.FromResult(Text);
    }
}
