using Jetty_Mobile.ViewModels;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Attributes;
using Newtonsoft.Json;

namespace Jetty_Mobile.Models.NewsFeed;

/// <summary>
/// This is a theraputic child of the settings model, because of the use of 
/// "media-monitor-report-settings": {
///      "enabled": false
/// },  
/// as opposed to just a bool, as is the other settings 
/// </summary>
public class MediaMonitoringSetting : PropertyChangedViewModel
{
    public bool enabled
    {
        get;
        set;
    }
}

public class MediaMonitorReportSettings
{
    public bool enabled
    {
        get;
        set;
    }
}

/// <summary>
/// Wrapper for media monitoring setting on profiles, locations, etc.
/// </summary>
public class MediaMonitorSettingsModel : PropertyChangedViewModel
{
    /// <summary>
    /// UI-only: IsEnabled and IsDisabled are not serialized, and nothing here syncs them with
    /// ReportSettings.
    /// </summary>
    [JsonIgnore]
    public bool IsEnabled
    {
        get => _isEnabled;

        set
        {
            SetValue(ref _isEnabled, value);
            // IsDisabled is computed from _isEnabled, so its change must be raised here too or
            // bindings to it go stale.
            OnPropertyChanged("IsDisabled");
        }
    }
    bool _isEnabled = false;


    [JsonIgnore]
    public bool IsDisabled
    {
        get => !_isEnabled;

        // Routes through IsEnabled so both change notifications fire.
        set
        {
            IsEnabled = !value;
        }
    }

    [JsonProperty(PropertyName = "media-monitor-profiles")]
    public List<int>? Profiles
    {
        get; 
        set;
    }

    
    [JsonProperty(PropertyName = "media-monitor-dashboard-url")]
    public List<MediaUrl>? DashboardUrl
    {
        get;
        set;
    }


    [JsonProperty(PropertyName = "media-monitor-report-settings")]
    public MediaMonitoringSetting? ReportSettings
    {
        get;
        set;
    }

    public string? message
    {
        get;
        set;
    }
}
