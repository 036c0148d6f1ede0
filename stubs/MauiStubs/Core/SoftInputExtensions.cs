// Stand-in for Microsoft.Maui.SoftInputExtensions (.NET MAUI): records whether the soft keyboard was asked to show or hide.
namespace Microsoft.Maui;

public static class SoftInputExtensions
{
    // stand-in: the view the keyboard is showing for (null = hidden)
    public static ITextInput ShowingFor { get; private set; }

    public static Task<bool> HideSoftInputAsync(this ITextInput targetView, CancellationToken token)
    {
        bool was = ShowingFor != null;
        ShowingFor = null;
        return Task.FromResult(was);
    }

    public static Task<bool> ShowSoftInputAsync(this ITextInput targetView, CancellationToken token)
    {
        ShowingFor = targetView;
        return Task.FromResult(true);
    }

    public static bool IsSoftInputShowing(this ITextInput targetView) => ShowingFor == targetView;
}
