// Stand-in for Microsoft.Maui.ApplicationModel.Communication.PhoneDialer (.NET MAUI Essentials): records dialled numbers.
using Microsoft.Maui.Devices;

namespace Microsoft.Maui.ApplicationModel.Communication;

public interface IPhoneDialer
{
    bool IsSupported { get; }
    void Open(string number);
}

public static class PhoneDialer
{
    public static IPhoneDialer Default { get; } = new PhoneDialerImplementation();

    // stand-in: the dialled numbers, oldest first
    public static List<string> Dialed { get; } = new();

    public static void Open(string number) => Default.Open(number);

    private sealed class PhoneDialerImplementation : IPhoneDialer
    {
        public bool IsSupported => true;

        /// <summary>
        /// Records the number instead of opening the dialler, and IsSupported is always true here.
        /// </summary>
        public void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            lock (Dialed)
                Dialed.Add(number);
            DeviceRecorder.Record($"PhoneDialer.Open {number}");
        }
    }
}
