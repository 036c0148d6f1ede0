/*
 * Android application entry point. The runtime creates it through the JNI handle constructor, and
 * it builds the app through MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;

namespace Jetty_Mobile
{
    [Application]
    public class MainApplication : MauiApplication
    {
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
