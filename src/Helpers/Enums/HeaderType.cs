/*
 * Header type IDs. Several names share one value, such as ICS201_2 and Objectives at 138, so
 * turning a value back into text yields only one name.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum HeaderType
{
    Invalid = 0,
    ICS201_1 = 1,
    ICS201_2 = 138,
    ICS201_3 = 3,
    ICS201_4 = 4,
    ICS201_5 = 5,
    ICS202 = 6,
    ICS204 = 8,
    ICS206 = 10,
    ICS223 = 24,
    ICS202a = 37,
    NotificationStatus = 38,
    IncidentCritique = 41,
    IndividualLog = 44,
    Medical = 10,
    Notifications = 38,
    Objectives = 138,
    OrgChart = 3,
    Priorities = 37,
    SiteSafety = 5,
    Weather = 45,
}
