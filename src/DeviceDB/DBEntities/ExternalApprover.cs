using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.DeviceDB.DBEntities
{
    /// <summary>
    /// The <see cref="ExternalApprover"/> class contains properties and methods related to the ExternalApprover table.
    /// </summary>
    [SQLite.Table("ExternalApprover")]
    public class ExternalApprover : BaseDBEntity
    {
        /// <summary>
        /// This initializes an instance of the <see cref="ExternalApprover"/> class.
        /// </summary>
        public ExternalApprover() : base()
        { }

        /// <summary>
        /// This initializes an instance of the <see cref="ExternalApprover"/> class. 
        /// </summary>
        /// <param name="approver">The approver parameter contains an ApproverModel object with the underlying record retrieved from the external approver API.</param>
        public ExternalApprover(ApproverModel approver) : this()
        {
            ID = approver.id;
            Name = approver.name;
            Archived = approver.archived;
        }

        /// <summary>
        ///  This property contains the name of the Approver.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///  This property contains a flag indicating whether or not the Approver is archived.
        /// </summary>
        public bool Archived { get; set; }
    }
}
