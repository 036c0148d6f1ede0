namespace Jetty_Mobile.Helpers.Constants
{
    /// <summary>
    /// The path is recomputed on every read. Changing the file name makes the app open a new, empty
    /// database.
    /// </summary>
    public static class DeviceDBConstants
    {
        // The SQLite file lives in the app's private data folder.
        public static string DatabasePath => Path.Combine(FileSystem.AppDataDirectory, "jetty.db3");
    }
}
