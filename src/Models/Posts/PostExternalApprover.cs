namespace Jetty_Mobile.Models.Posts
{
    /// <summary>
    /// Model used to represent post External Approvers
    /// </summary>
    public class PostExternalApprover : BaseModel
    {
        /// <summary>
        /// Gets or sets the approvers name
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Gets or sets whether or not this approver has been archived (and should not be displayed)
        /// </summary>
        public bool archived { get; set; }

        /// <summary>
        /// Constructor for the Post Approver class
        /// </summary>
        public PostExternalApprover()
        {

        }


        /// <summary>
        /// Constructor for the Post Approver class
        /// </summary>
        public PostExternalApprover(int id, string name, bool archived)
        {
            // The id is inherited from BaseModel, so this constructor sets the inherited key along
            // with this class's own fields.
            this.id = id;
            this.name = name;
            // The archived flag is stored exactly as passed; this class does not filter on it.
            this.archived = archived;
        }
    }
}
