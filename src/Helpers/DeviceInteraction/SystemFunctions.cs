namespace Jetty_Mobile.Helpers.DeviceInteraction
{
    /// <summary>
    /// Metrics of the device's system bars, in device-independent units.
    /// </summary>
    public static class SystemFunctions
    {
        // Android lays the app out between the status bar and the navigation bar: no further insets.
        public static Thickness GetSafeAreas()
        {
            return new Thickness(0);
        }

        // Material design heights of a phone's status bar and toolbar (app bar).
        public static double GetStatusBarHeight()
        {
            return 24;
        }

        public static double GetToolbarHeight()
        {
            return 56;
        }
    }
}
