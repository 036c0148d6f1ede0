// Stand-in for Microsoft.Maui.Controls.OnPlatform<T> and On (.NET MAUI): the stand-in platform is Android.
namespace Microsoft.Maui.Controls;

[ContentProperty(nameof(Platforms))]
public class OnPlatform<T> : Xaml.IOnPlatformValue
{
    public T Default { get; set; }

    public IList<On> Platforms { get; } = new List<On>();

    public static implicit operator T(OnPlatform<T> onPlatform) => (T)onPlatform.GetPlatformValue();

    // The value of the first On whose Platform lists Android, else Default (the loader converts it to the target's type).
    public object GetPlatformValue() =>
        Platforms.FirstOrDefault(on => on.Platform?.Contains("Android", StringComparer.OrdinalIgnoreCase) == true) is { } on ? on.Value : Default;
}

[ContentProperty(nameof(Value))]
public class On
{
    public IList<string> Platform { get; set; }

    public object Value { get; set; }
}
