// Stand-in for Android.OS.Bundle, Android.Runtime.JniHandleOwnership and Android.Util.Log (.NET for Android).
namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
}

namespace Android.Util
{
    public static class Log
    {
        // Writes to standard error as logcat would show it.
        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine($"E/{tag}: {msg}");
            // Always 0 in this stub; Android's Log.Error returns the number of bytes written.
            return 0;
        }
    }
}
