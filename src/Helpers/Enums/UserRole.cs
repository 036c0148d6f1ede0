namespace Jetty_Mobile.Helpers.Enums;

public enum UserRole
{
    /// <summary>
    /// Lowest - Can view incidents.
    /// </summary>
    poweruser,
    /// <summary>
    /// Medium - Can edit incidents.
    /// </summary>
    contact,
    /// <summary>
    /// Higher - Can edit system data like users, passwords, etc.
    /// </summary>
    network_admin,
    /// <summary>
    /// Highest - Can edit all system settings and user settings.
    /// </summary>
    site_admin,
    guest,
    None,
}
