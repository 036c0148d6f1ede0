namespace Jetty_Mobile.Models.Posts
{
    /// <summary>
    /// Model used to represent post Internal Approvers
    /// </summary>
    public class PostInternalApprover : BaseModel
    {
        /// <summary>
        /// Gets or sets the approvers name
        /// </summary>
        public string? name { get; set; }

        /// <summary>
        /// Gets or sets the approvers email
        /// </summary>
        public string? email { get; set; }


        /// <summary>
        /// Constructor for the Post Approver class
        /// </summary>
        public PostInternalApprover()
        {

        }


        /// <summary>
        /// Constructor for the Post Approver class
        /// </summary>
        public PostInternalApprover(int id, string name, string email)
        {
            // The id is inherited from BaseModel and is set here together with the approver's own
            // fields.
            this.id = id;
            // The properties are nullable, but these parameters are not, so callers of this
            // constructor should supply both values.
            this.name = name;
            this.email = email;
        }
    }
}
