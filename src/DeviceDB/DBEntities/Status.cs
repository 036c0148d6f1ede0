using Jetty_Mobile.Models.Common;
using SQLite;

namespace Jetty_Mobile.DeviceDB.DBEntities
{
    /// <summary>
    /// The <see cref="Status"/> class contains properties and methods related to the Status table.
    /// </summary>
    [SQLite.Table("Status")]
    public class Status : BaseDBEntity
    {
        /// <summary>
        /// This initializes an instance of the <see cref="Status"/> class.
        /// </summary>
        public Status() : base()
        { }

        /// <summary>
        /// This initializes an instance of the <see cref="Status"/> class. 
        /// </summary>
        /// <param name="details">The details parameter contains a StatusDetails object with the underlying record retrieved from the Status API.</param>
        public Status(StatusDetails? details) : this()
        {
            IndexName = details.slug;
            Name = details.name;
            IsPrivate = details.privateFlag;
            IsProtected = details.protectedFlag;
            IsPublic = details.publicFlag;
            IsQueryable = details.queryable;
            ShowInList = details.show_in_list;
            Slug = details.slug;
            DateFloating = details.date_floating;
        }

        /// <summary>
        ///  This property contains the name of the Status used for searching purposes.
        /// </summary>
        public string IndexName { get; set; }

        /// <summary>
        ///  This property contains the name of the Status.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///  This property contains a flag indicating if this is a private status.
        /// </summary>
        public bool IsPrivate { get; set; }

        /// <summary>
        ///  This property contains a flag indicating if this is a protected status.
        /// </summary>
        public bool IsProtected { get; set; }

        /// <summary>
        ///  This property contains a flag indicating if this is a public status.
        /// </summary>
        public bool IsPublic { get; set; }

        /// <summary>
        ///  This property contains a flag indicating if this status is searchable.
        /// </summary>
        public bool IsQueryable { get; set; }

        /// <summary>
        ///  This property contains a flag indicating if this status is displayed in the "show all" list.
        /// </summary>
        public bool ShowInList { get; set; }

        /// <summary>
        ///  This property contains the slug of the status.
        /// </summary>
        public string Slug { get; set; }

        /// <summary>
        ///  This property contains a flag indicating if this status has a moving/floating effective date.
        /// </summary>
        public bool DateFloating { get; set; }
    }
}
