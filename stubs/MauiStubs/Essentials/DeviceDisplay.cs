// Stand-in for Microsoft.Maui.Devices.DeviceDisplay / DisplayInfo (.NET MAUI Essentials): a 1080x2340 phone screen, portrait.
namespace Microsoft.Maui.Devices;

public enum DisplayOrientation { Unknown, Portrait, Landscape }

public enum DisplayRotation { Unknown, Rotation0, Rotation90, Rotation180, Rotation270 }

public readonly struct DisplayInfo : IEquatable<DisplayInfo>
{
    public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation, float rate = 60)
    {
        Width = width;
        Height = height;
        Density = density;
        Orientation = orientation;
        Rotation = rotation;
        RefreshRate = rate;
    }

    public double Width { get; }
    public double Height { get; }
    public double Density { get; }
    public DisplayOrientation Orientation { get; }
    public DisplayRotation Rotation { get; }
    public float RefreshRate { get; }

    public bool Equals(DisplayInfo other) => Width == other.Width && Height == other.Height && Density == other.Density
        && Orientation == other.Orientation && Rotation == other.Rotation && RefreshRate == other.RefreshRate;
    public override bool Equals(object obj) => obj is DisplayInfo other && Equals(other);
    public override int GetHashCode() => HashCode.Combine(Width, Height, Density, Orientation, Rotation, RefreshRate);
    public static bool operator ==(DisplayInfo left, DisplayInfo right) => left.Equals(right);
    public static bool operator !=(DisplayInfo left, DisplayInfo right) => !left.Equals(right);
    public override string ToString() => $"Height: {Height}, Width: {Width}, Density: {Density}, Orientation: {Orientation}, Rotation: {Rotation}, RefreshRate: {RefreshRate}";
}

public class DisplayInfoChangedEventArgs : EventArgs
{
    public DisplayInfoChangedEventArgs(DisplayInfo displayInfo) => DisplayInfo = displayInfo;
    public DisplayInfo DisplayInfo { get; }
}

public interface IDeviceDisplay
{
    bool KeepScreenOn { get; set; }
    DisplayInfo MainDisplayInfo { get; }
    event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
}

public static class DeviceDisplay
{
    public static IDeviceDisplay Current { get; } = new DeviceDisplayImplementation();

    public static DisplayInfo MainDisplayInfo => Current.MainDisplayInfo;

    private sealed class DeviceDisplayImplementation : IDeviceDisplay
    {
        /// <summary>
        /// Only stored here, with no effect on any screen.
        /// </summary>
        public bool KeepScreenOn { get; set; }
        /// <summary>
        /// Fixed as a portrait 1080x2340 screen at density 2.75 and 60 Hz that never changes, so
        /// MainDisplayInfoChanged is never raised, unlike MAUI, which reports the real screen.
        /// </summary>
        public DisplayInfo MainDisplayInfo { get; } = new(1080, 2340, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
        public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
    }
}
