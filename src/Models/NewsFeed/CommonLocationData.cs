/*
 * Carries the country and optional coordinates of a news item's location. The sample builder
 * returns a fixed country with both coordinates set to zero rather than left null.
 */
using Jetty_Mobile.ViewModels;
namespace Jetty_Mobile.Models.NewsFeed;

public class CommonLocationData
{
    public string? country
    {
        get;
        set;
    }
    public string? countryCode
    {
        get;
        set;
    }

    public double? latitude
    {
        get;
        set;
    }
    public double? longitude
    {
        get;
        set;
    }

    public static CommonLocationData BuildSampleLocation()
    {
        return new CommonLocationData
        {
            country = "United States",
            countryCode = "USA",
            longitude = 0,
            latitude = 0,
        };
    }
}
