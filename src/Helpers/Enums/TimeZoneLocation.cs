/*
 * Time zone regions, with Unknown at zero and Worldwide as the last value.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum TimeZoneLocation
{
    Unknown,
    Africa,
    Antarctica,
    Asia,
    Atlantic,
    Australia,
    Caribbean,
    CentralAmerica,
    Europe,
    IndianOcean,
    Military,
    NorthAmerica,
    Pacific,
    SouthAmerica,
    Worldwide
}
