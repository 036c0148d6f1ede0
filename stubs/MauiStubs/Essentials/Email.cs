// Stand-in for Microsoft.Maui.ApplicationModel.Communication.Email (.NET MAUI Essentials): records composed messages.
using Microsoft.Maui.Devices;

namespace Microsoft.Maui.ApplicationModel.Communication;

public enum EmailBodyFormat { PlainText, Html }

public class EmailMessage
{
    public EmailMessage() { }

    public EmailMessage(string subject, string body, params string[] to)
    {
        Subject = subject;
        Body = body;
        To = to?.ToList() ?? new List<string>();
    }

    public string Subject { get; set; }
    public string Body { get; set; }
    public EmailBodyFormat BodyFormat { get; set; }
    public List<string> To { get; set; } = new();
    public List<string> Cc { get; set; } = new();
    public List<string> Bcc { get; set; } = new();
}

public interface IEmail
{
    bool IsComposeSupported { get; }
    Task ComposeAsync(EmailMessage message);
}

public static class Email
{
    public static IEmail Default { get; } = new EmailImplementation();

    // stand-in: the composed messages, oldest first
    public static List<EmailMessage> Composed { get; } = new();

    public static Task ComposeAsync(EmailMessage message) => Default.ComposeAsync(message);

    private sealed class EmailImplementation : IEmail
    {
        public bool IsComposeSupported => true;

        /// <summary>
        /// Records the message instead of opening a mail composer, and IsComposeSupported is always
        /// true here.
        /// </summary>
        public Task ComposeAsync(EmailMessage message)
        {
            message ??= new EmailMessage();
            lock (Composed)
                Composed.Add(message);
            DeviceRecorder.Record($"Email.Compose to {string.Join(", ", message.To ?? new())} \"{message.Subject}\"");
            return Task.CompletedTask;
        }
    }
}

public static class EmailExtensions
{
    public static Task ComposeAsync(this IEmail email) => email.ComposeAsync(null);

    public static Task ComposeAsync(this IEmail email, string subject, string body, params string[] to)
        => email.ComposeAsync(new EmailMessage(subject, body, to));
}
