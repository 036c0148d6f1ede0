using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Models.Common;
using SQLite;

namespace Jetty_Mobile.DeviceDB.DBEntities
{
    /// <summary>
    /// The <see cref="TalkingPointCategory"/> class contains properties and methods related to the TalkingPointCategory table.
    /// </summary>
    [SQLite.Table("TalkingPointCategory")]
    public class TalkingPointCategory : BaseDBEntity
    {
        /// <summary>
        /// This initializes an instance of the <see cref="TalkingPointCategory"/> class.
        /// </summary>
        public TalkingPointCategory() : base()
        { }

        /// <summary>
        /// This initializes an instance of the <see cref="TalkingPointCategory"/> class. 
        /// </summary>
        /// <param name="category">The category parameter contains a CategoryModel object with the underlying record retrieved from the Talking Point Category API.</param>
        /// <param name="displayDepth">The displayDepth parameter contains the display level number.</param>
        /// <param name="sortIndex">The sortIndex parameter contains the display sequence number.</param>
        public TalkingPointCategory(CategoryModel category, int displayDepth, int sortIndex) : this()
        {
            // CategoryID holds the API id; the inherited ID stays at its default 0 here and is the
            // auto-increment row key.
            CategoryID = category.id;
            CategoryName = category.name;
            // ChildCount is taken from the category record as given and is not counted from stored
            // rows.
            ChildCount = category.count;
            // Parent holds the parent's API id, so a parent lookup has to match it against
            // CategoryID rather than ID.
            Parent = category.parent;
            // DisplayDepth and SortIndex come from the caller rather than the category record, so
            // the caller decides how the rows nest and in what order they appear.
            DisplayDepth = displayDepth;
            SortIndex = sortIndex;
        }

        /// <summary>
        ///  This property contains the ID of the Talking Point Category.
        /// </summary>
        [Indexed(Name = "TalkingPointCategory_PK")]
        public int CategoryID { get; set; }

        /// <summary>
        ///  This property contains the name of the Talking Point Category.
        /// </summary>
        [Indexed(Name = "TalkingPointCategory_Name")]
        public string CategoryName { get; set; }

        /// <summary>
        ///  This property contains the number of child nodes of the parent category.
        /// </summary>
        [Indexed(Name = "TalkingPointCategory_ChildCount")]
        public int ChildCount { get; set; }

        /// <summary>
        ///  This property contains the ID of the parent Talking Point Category.
        /// </summary>
        public int Parent { get; set; }

        /// <summary>
        ///  This property contains the display level number. This is used to indent the item, representing it is a child of the prior item.
        /// </summary>
        public int DisplayDepth { get; set; }

        /// <summary>
        ///  This property contains the display sequence number. This is used to preserve the sorting of the list to match the sequence in the API data.
        /// </summary>
        public int SortIndex { get; set; }
    }
}
