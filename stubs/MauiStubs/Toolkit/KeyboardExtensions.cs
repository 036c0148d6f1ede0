// Stand-in for CommunityToolkit.Maui.Core.Platform.KeyboardExtensions: the soft keyboard state kept by Microsoft.Maui.SoftInputExtensions.
using Microsoft.Maui;

namespace CommunityToolkit.Maui.Core.Platform;

public static class KeyboardExtensions
{
    public static Task<bool> HideKeyboardAsync(this ITextInput targetView, CancellationToken token = default) => targetView.HideSoftInputAsync(token);

    public static Task<bool> ShowKeyboardAsync(this ITextInput targetView, CancellationToken token = default) => targetView.ShowSoftInputAsync(token);

    public static bool IsSoftKeyboardShowing(this ITextInput targetView) => targetView.IsSoftInputShowing();
}
