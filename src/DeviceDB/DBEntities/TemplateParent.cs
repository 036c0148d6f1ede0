using Jetty_Mobile.Models.Templates;
using SQLite;

namespace Jetty_Mobile.DeviceDB.DBEntities
{
    /// <summary>
    /// The <see cref="TemplateParent"/> class contains properties and methods related to the TemplateParent table.
    /// </summary>
    [SQLite.Table("TemplateParent")]
    public class TemplateParent : BaseDBEntity
    {
        /// <summary>
        ///  This initializes an instance of the <see cref="TemplateParent"/> class.
        /// </summary>
        public TemplateParent() : base()
        { }

        /// <summary>
        ///  This initializes an instance of the <see cref="TemplateParent"/> class.
        /// </summary>
        /// <param name="item">The item parameter contains a TemplateModel object with the underlying record retrieved from the Template API.</param>
        public TemplateParent(TemplateModel item, int sortIndex = 1, int displayDepth = 1) : this()
        {
            // id is nullable, so a record without an id throws here instead of producing a row.
            TemplateID = item.id.Value;
            // The defaults of 1 apply only when an argument is left out. TemplateParentTable
            // passes the sort index starting at 0, leaves the depth at 1 for root items, and gives
            // their children depth 2.
            SortIndex = sortIndex;
            Title = item.titleText;
            DisplayDepth = displayDepth;
        }

        /// <summary>
        ///  This property contains the ID of the Template Parent.
        /// </summary>
        [Indexed(Name = "TemplateParent_PK")]
        public int TemplateID { get; set; }

        /// <summary>
        ///  This property contains the display sequence number of the Template Parent.
        /// </summary>
        [Indexed(Name = "TemplateParent_Sort")]
        public int SortIndex { get; set; }

        /// <summary>
        ///  This property contains the name of the Template.
        /// </summary>
        [Indexed(Name = "TemplateParent_Title")]
        public string Title { get; set; }

        /// <summary>
        ///  This property contains the display level number. This is used to indent the item, representing it is a child of the prior item.
        /// </summary>
        public int DisplayDepth { get; set; }
    }
}
