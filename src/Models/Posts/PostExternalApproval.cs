using Jetty_Mobile.Helpers.Constants;


namespace Jetty_Mobile.Models.Posts
{
    /// <summary>
    /// Model used to represent post External Approval
    /// </summary>
    public class PostExternalApproval : PropertyChangedModel
    {
        /// <summary>
        /// Gets or sets the Approver for this Approval Request
        /// </summary>
        public PostExternalApprover approver { get; set; }

        /// <summary>
        /// Gets the name of the current approver (formatted for display)
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public string ApproverName
        {
            // A missing approver reads as an empty name rather than throwing.
            get
            {
                if (approver == null)
                    return "";
                else
                    return approver.name;
            }
        }

        /// <summary>
        /// Gets or sets whether or not this is an active Approval Request
        /// </summary>
        public bool status { get => _status; set => SetValue(ref _status, value); }
        /// <summary>
        /// The backing field defaults to false. ListItemBackgroundColor depends on this value.
        /// </summary>
        private bool _status;

        /// <summary>
        /// Gets the background color of the approval item in the list
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public Microsoft.Maui.Graphics.Color ListItemBackgroundColor =>
            status ? AppColors.AppHighlightBackground : AppColors.AppBackground;

        /// <summary>
        /// Gets the the approval item text color in the list
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public Microsoft.Maui.Graphics.Color ListItemTextColor =>
            status ? AppColors.AppText : AppColors.AppText;
    }
}
