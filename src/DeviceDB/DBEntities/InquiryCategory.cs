using Jetty_Mobile.Models.Common;
using SQLite;

namespace Jetty_Mobile.DeviceDB.DBEntities
{
    /// <summary>
    /// The <see cref="InquiryCategory"/> class contains properties and methods related to the InquiryCategory table.
    /// </summary>
    [SQLite.Table("InquiryCategory")]
    public class InquiryCategory : BaseDBEntity
    {
        /// <summary>
        /// This initializes an instance of the <see cref="InquiryCategory"/> class.
        /// </summary>
        public InquiryCategory() : base()
        { }

        /// <summary>
        /// This initializes an instance of the <see cref="InquiryCategory"/> class. 
        /// </summary>
        /// <param name="category">The category parameter contains a CategoryModel object with the underlying record retrieved from the Inquiry Category API.</param>
        public InquiryCategory(CategoryModel category) : this()
        {
            CategoryID = category.id;
            CategoryName = category.name;
            ChildCount = category.count;
            parent = category.parent;
        }

        /// <summary>
        ///  This property contains the ID of the Inquiry Category.
        /// </summary>
        [Indexed(Name = "InquiryCategory_PK")]
        public int CategoryID { get; set; }

        /// <summary>
        ///  This property contains the name of the Inquiry Category.
        /// </summary>
        [Indexed(Name = "InquiryCategory_Name")]
        public string CategoryName { get; set; }

        /// <summary>
        ///  This property contains the number of child nodes of the parent category.
        /// </summary>
        [Indexed(Name = "InquiryCategory_ChildCount")]
        public int ChildCount { get; set; }

        /// <summary>
        ///  This property contains the ID of the parent Inquiry Category.
        /// </summary>
        public int parent { get; set; }
    }
}
