// Stand-in for Microsoft.Maui.ApplicationModel.Communication.Sms (.NET MAUI Essentials): records composed messages.
using Microsoft.Maui.Devices;

namespace Microsoft.Maui.ApplicationModel.Communication;

public class SmsMessage
{
    public SmsMessage() { }
    public SmsMessage(string body, string recipient) : this(body, recipient is null ? null : new[] { recipient }) { }

    public SmsMessage(string body, IEnumerable<string> recipients)
    {
        Body = body;
        Recipients = recipients?.Where(r => !string.IsNullOrWhiteSpace(r)).ToList() ?? new List<string>();
    }

    public string Body { get; set; }
    public List<string> Recipients { get; set; } = new();
}

public interface ISms
{
    bool IsComposeSupported { get; }
    Task ComposeAsync(SmsMessage message);
}

public static class Sms
{
    public static ISms Default { get; } = new SmsImplementation();

    // stand-in: the composed messages, oldest first
    public static List<SmsMessage> Composed { get; } = new();

    public static Task ComposeAsync(SmsMessage message) => Default.ComposeAsync(message);

    private sealed class SmsImplementation : ISms
    {
        public bool IsComposeSupported => true;

        /// <summary>
        /// Records the message instead of opening the messaging app, and IsComposeSupported is
        /// always true here, whatever the device.
        /// </summary>
        public Task ComposeAsync(SmsMessage message)
        {
            message ??= new SmsMessage();
            lock (Composed)
                Composed.Add(message);
            DeviceRecorder.Record($"Sms.Compose to {string.Join(", ", message.Recipients ?? new())} \"{message.Body}\"");
            return Task.CompletedTask;
        }
    }
}
