// Stand-in for the dialogs that .NET MAUI's Page.DisplayAlert / DisplayActionSheet / DisplayPromptAsync show on the device: each becomes a DialogRequest that the host answers.
namespace Microsoft.Maui.Controls.Internals;

public sealed class DialogRequest
{
    readonly TaskCompletionSource<string> _answer = new();

    internal DialogRequest(string kind, string title, string message, string accept, string cancel, string destruction, string[] buttons)
    {
        Kind = kind; Title = title; Message = message; Accept = accept; Cancel = cancel; Destruction = destruction;
        Buttons = buttons ?? Array.Empty<string>();
    }

    /// <summary>"alert", "actionsheet" or "prompt".</summary>
    public string Kind { get; }
    public string Title { get; }
    public string Message { get; }
    public string Accept { get; }
    public string Cancel { get; }
    public string Destruction { get; }
    public string[] Buttons { get; }
    public bool IsAnswered => _answer.Task.IsCompleted;
    public string Result => _answer.Task.IsCompleted ? _answer.Task.Result : null;
    internal Task<string> Task => _answer.Task;

    /// <summary>Answers the dialog: alert -> the pressed button's text (Accept = true, anything else = false);
    /// action sheet -> the chosen text; prompt -> the entered text (null = cancelled).</summary>
    public void Answer(string buttonText)
    {
        if (!_answer.TrySetResult(buttonText)) return;
        if (DeviceDialogs.Current == this) DeviceDialogs.Current = null;
        DeviceDialogs.RaiseAnswered(this);
    }

    public override string ToString() =>
        $"[{Kind}] {Title}: {Message} ({string.Join(" | ", new[] { Accept, Destruction }.Concat(Buttons).Append(Cancel).Where(b => b != null))})";
}

public static class DeviceDialogs
{
    /// <summary>The open, unanswered dialog (null if none).</summary>
    public static DialogRequest Current { get; internal set; }

    /// <summary>The last dialog shown (answered or not).</summary>
    public static DialogRequest Last { get; private set; }

    public static event Action<DialogRequest> Shown;
    public static event Action<DialogRequest> Answered;

    internal static Task<string> Show(DialogRequest request)
    {
        Current = request;
        Last = request;
        Shown?.Invoke(request);
        return request.Task;
    }

    internal static void RaiseAnswered(DialogRequest request) => Answered?.Invoke(request);
}
