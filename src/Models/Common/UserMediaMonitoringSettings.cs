/*
 * Request settings for paging through monitored media by type and date range. BuildSampleSettings
 * returns page 1 of size 10 with media types 0 through 13 (fourteen values). Start and end are
 * both set to the current time, each read separately.
 */
namespace Jetty_Mobile.Models.Common;

public class UserMediaMonitoringSettings
{
    public int page { get; set; }
    public int pageSize { get; set; }
    public List<int> mediaTypes { get; set; }
    public DateRange range { get; set; }

    public static UserMediaMonitoringSettings BuildSampleSettings()
    {
        UserMediaMonitoringSettings result = new UserMediaMonitoringSettings();
        result.page = 1;
        result.pageSize = 10;
        result.mediaTypes = new List<int>();
        result.range = new DateRange();
        result.range.start = DateTime.Now;
        result.range.end = DateTime.Now;

        for (int i = 0; i < 14; i++)
        {
            result.mediaTypes.Add(i);
        }

        return result;
    }
}
