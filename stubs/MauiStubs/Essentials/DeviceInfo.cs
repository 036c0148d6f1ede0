// Stand-in for Microsoft.Maui.Devices.DeviceInfo / DevicePlatform / DeviceIdiom (.NET MAUI Essentials): an Android phone.
namespace Microsoft.Maui.Devices;

public readonly struct DevicePlatform : IEquatable<DevicePlatform>
{
    private readonly string _name;

    private DevicePlatform(string name) => _name = name ?? throw new ArgumentNullException(nameof(name));

    /// <summary>
    /// This stub has only these six platforms; .NET MAUI's DevicePlatform also has macOS, tvOS and
    /// watchOS.
    /// </summary>
    public static DevicePlatform Android { get; } = new("Android");
    public static DevicePlatform iOS { get; } = new("iOS");
    public static DevicePlatform MacCatalyst { get; } = new("MacCatalyst");
    public static DevicePlatform WinUI { get; } = new("WinUI");
    public static DevicePlatform Tizen { get; } = new("Tizen");
    public static DevicePlatform Unknown { get; } = new("Unknown");

    public static DevicePlatform Create(string devicePlatform) => new(devicePlatform);

    public bool Equals(DevicePlatform other) => string.Equals(_name, other._name, StringComparison.Ordinal);
    public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
    public override int GetHashCode() => _name?.GetHashCode() ?? 0;
    public override string ToString() => _name ?? string.Empty;
    public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
    public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
}

public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
{
    private readonly string _name;

    private DeviceIdiom(string name) => _name = name ?? throw new ArgumentNullException(nameof(name));

    public static DeviceIdiom Phone { get; } = new("Phone");
    public static DeviceIdiom Tablet { get; } = new("Tablet");
    public static DeviceIdiom Desktop { get; } = new("Desktop");
    public static DeviceIdiom TV { get; } = new("TV");
    public static DeviceIdiom Watch { get; } = new("Watch");
    public static DeviceIdiom Unknown { get; } = new("Unknown");

    public static DeviceIdiom Create(string deviceIdiom) => new(deviceIdiom);

    public bool Equals(DeviceIdiom other) => string.Equals(_name, other._name, StringComparison.Ordinal);
    public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);
    public override int GetHashCode() => _name?.GetHashCode() ?? 0;
    public override string ToString() => _name ?? string.Empty;
    public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);
    public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
}

public enum DeviceType { Unknown, Physical, Virtual }

public interface IDeviceInfo
{
    string Model { get; }
    string Manufacturer { get; }
    string Name { get; }
    string VersionString { get; }
    Version Version { get; }
    DevicePlatform Platform { get; }
    DeviceIdiom Idiom { get; }
    DeviceType DeviceType { get; }
}

public static class DeviceInfo
{
    public static IDeviceInfo Current { get; } = new DeviceInfoImplementation();

    public static string Model => Current.Model;
    public static string Manufacturer => Current.Manufacturer;
    public static string Name => Current.Name;
    public static string VersionString => Current.VersionString;
    public static Version Version => Current.Version;
    public static DevicePlatform Platform => Current.Platform;
    public static DeviceIdiom Idiom => Current.Idiom;
    public static DeviceType DeviceType => Current.DeviceType;

    private sealed class DeviceInfoImplementation : IDeviceInfo
    {
        /// <summary>
        /// These answers are fixed. .NET MAUI reads them from the running device, while here every
        /// property reports the same virtual Android 14 phone.
        /// </summary>
        public string Model => "Pixel 7";
        public string Manufacturer => "Google";
        public string Name => "Jetty phone";
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }
}
