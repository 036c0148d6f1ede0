using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Models.Posts
{
    /// <summary>
    /// Model used to represent post Internal Approval
    /// </summary>
    public class PostInternalApproval : BaseModel
    {
        /// <summary>
        /// Gets or sets the Internal Approval status record Id
        /// </summary>
        public new int? id { get => base.id; set => base.id = value ?? 0; }


        /// <summary>
        /// Gets or sets the Internal Approval status
        /// </summary>
        public string? status { get; set; }

        /// <summary>
        /// Gets or sets the Approver for this Approval Request
        /// </summary>
        public PostInternalApprover approver { get; set; }

        /// <summary>
        /// Gets or sets the date that this post was approved (string version returned by API)
        /// </summary>
        public string? date_of_approval { get; set; }


        /// <summary>
        /// Gets the date that this post was approved (as returned by the API)
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public string ApprovalDateTime => date_of_approval; 
    }
}
