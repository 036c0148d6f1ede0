using Jetty_Mobile.Models.TalkingPoints;
using SQLite;

namespace Jetty_Mobile.DeviceDB.DBEntities
{
    /// <summary>
    /// The <see cref="TalkingPointParent"/> class contains properties and methods related to the TalkingPointParent table.
    /// </summary>
    [SQLite.Table("TalkingPointParent")]
    public class TalkingPointParent : BaseDBEntity
    {
        /// <summary>
        /// This initializes an instance of the <see cref="TalkingPointParent"/> class.
        /// </summary>
        public TalkingPointParent() : base()
        { }

        /// <summary>
        /// This initializes an instance of the <see cref="TalkingPointParent"/> class. 
        /// </summary>
        /// <param name="item">The item parameter contains a TalkingPointModel object with the underlying record retrieved from the Talking Point API.</param>
        public TalkingPointParent(TalkingPointModel item) : this()
        {
            // id is nullable, so reading Value throws InvalidOperationException when the record
            // has no id, and no entity is built for it.
            TalkingPointID = item.id.Value;
            Title = item.titleText;
        }

        /// <summary>
        ///  This property contains the ID of the Talking Point Parent.
        /// </summary>
        [Indexed(Name = "TalkingPointParent_PK")]
        public int TalkingPointID { get; set; }

        /// <summary>
        ///  This property contains the name of the Talking Point Title.
        /// </summary>
        [Indexed(Name = "TalkingPointParent_Title")]
        public string Title { get; set; }
    }
}
