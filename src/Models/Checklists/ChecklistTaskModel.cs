/*
 * Data shape for one checklist task, with display helpers for list binding. Properties marked
 * JsonIgnore are computed for the UI and not serialized. IsSelected acts as a view over
 * isCompleted.
 */
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Utility;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace Jetty_Mobile.Models.Checklists;

public class ChecklistTaskModel : BaseModel
{
    #region "Local Properties"
    [JsonIgnore]
    public Color ListItemBackgroundColor
    {
        get { return (IsSelected) ? AppColors.AppHighlightBackground : AppColors.AppBackground; }
    }

    [JsonIgnore]
    public Color ListItemTextColor
    {
        get { return (IsSelected) ? AppColors.AppText : AppColors.AppText; }
    }

    [JsonIgnore]
    public bool IsSelected
    {
        get => isCompleted;
        // Setting IsSelected writes isCompleted and raises change notifications for itself and
        // both color properties so a bound row repaints. Setting isCompleted directly raises none.
        set
        {
            isCompleted = value; OnPropertyChanged("IsSelected");
            OnPropertyChanged("ListItemBackgroundColor");
            OnPropertyChanged("ListItemTextColor");
        }
    }
    public string status { get; set; }

    public string title { get; set; }

    [JsonIgnore]
    public string contentText
    {
        get { return StringUtil.ValueOrDefault(content); }
    }
    public string content { get; set; }
    public int author { get; set; }
    public int parent { get; set; }
    public bool isCompleted { get; set; }

    public int checklist { get; set; }
    public DateWithTimezone createdAt { get; set; }
    public int position { get; set; }
    #endregion
}
