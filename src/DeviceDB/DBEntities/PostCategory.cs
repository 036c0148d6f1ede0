using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Models.Common;
using SQLite;

namespace Jetty_Mobile.DeviceDB.DBEntities
{
    /// <summary>
    /// The <see cref="PostCategory"/> class contains properties and methods related to the PostCategory table.
    /// </summary>
    [SQLite.Table("PostCategory")]
    public class PostCategory : BaseDBEntity
    {
        /// <summary>
        /// This initializes an instance of the <see cref="PostCategory"/> class.
        /// </summary>
        public PostCategory() : base()
        { }

        /// <summary>
        /// This initializes an instance of the <see cref="PostCategory"/> class. 
        /// </summary>
        /// <param name="category">The category parameter contains a CategoryModel object with the underlying record retrieved from the Post Category API.</param>
        public PostCategory(CategoryModel category) : this()
        {
            CategoryID = category.id;
            CategoryName = category.name;
            ChildCount = category.count;
            parent = category.parent;
        }

        /// <summary>
        ///  This property contains the ID of the Post Category.
        /// </summary>
        [Indexed(Name = "PostCategory_PK")]
        public int CategoryID { get; set; }

        /// <summary>
        ///  This property contains the name of the Post Category.
        /// </summary>
        [Indexed(Name = "PostCategory_Name")]
        public string CategoryName { get; set; }

        /// <summary>
        ///  This property contains the number of child nodes of the parent category.
        /// </summary>
        [Indexed(Name = "PostCategory_ChildCount")]
        public int ChildCount { get; set; }

        /// <summary>
        ///  This property contains the ID of the parent Post Category.
        /// </summary>
        public int parent { get; set; }
    }
}
