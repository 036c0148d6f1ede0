using System;
using System.Linq;
using Jetty_Mobile.Helpers.Utility;

namespace Jetty_Mobile.Models.Notes
{
    /// <summary>
    /// Model used to represent a Note object (Based off of the default WordPress API Posts schema)
    /// </summary>
    public class NoteModel_Updated : BaseModel
    {
        /// <summary>
        /// Gets or sets the Note ID (passed in from the API)
        /// </summary>
        public int ID
        {
            // ID is a second name for the base id, so setting either one changes both.
            get => id;
            set => id = value;
        }


        /// <summary>
        /// Gets or sets the Note Author (passed in from the API)
        /// </summary>
        public string post_author { get; set; }

        /// <summary>
        /// Gets or sets the Note Date (passed in from the API)
        /// </summary>
        public DateTime? post_date { get; set; }

        /// <summary>
        /// Gets or sets the Note Date GMT (passed in from the API)
        /// </summary>
        public DateTime? post_date_gmt { get; set; }

        /// <summary>
        /// Gets or sets the Note Content (passed in from the API)
        /// </summary>
        public string post_content { get; set; }

        /// <summary>
        /// Gets the Note Content stripped of its HTML tags and formatted
        /// </summary>
        public string contentText
        {
            get
            {
                // Recomputed from post_content on every read. Nothing is cached.
                return HtmlUtil.StripTagsAndFormat(post_content);
            }
        }


        /// <summary>
        /// Gets or sets the Note Title (passed in from the API)
        /// </summary>
        public string post_title { get; set; }

        /// <summary>
        /// Gets or sets the Note Excerpt (Quote) (passed in from the API)
        /// </summary>
        public string post_excerpt { get; set; }

        /// <summary>
        /// Gets or sets the Note Status (passed in from the API)
        /// </summary>
        public string post_status { get; set; }

        /// <summary>
        /// Gets or sets the Note Ping Status (passed in from the API)
        /// </summary>
        public string ping_status { get; set; }

        /// <summary>
        /// Gets or sets the Note Access Code / Password (passed in from the API)
        /// </summary>
        public string post_password { get; set; }

        /// <summary>
        /// Gets or sets the Note Unique Title / Name (passed in from the API)
        /// </summary>
        public string post_name { get; set; }

        /// <summary>
        /// Gets or sets the Note ToPing Status (passed in from the API)
        /// </summary>
        public string to_ping { get; set; }

        /// <summary>
        /// Gets or sets the Note Pinged Status (passed in from the API)
        /// </summary>
        public string pinged { get; set; }

        /// <summary>
        /// Gets or sets the Note Modified Date (passed in from the API)
        /// </summary>
        public DateTime? post_modified { get; set; }

        /// <summary>
        /// Gets or sets the Note Modified Date GMT (passed in from the API)
        /// </summary>
        public DateTime? post_modified_gmt { get; set; }

        /// <summary>
        /// Gets or sets the Note Content Filtered (passed in from the API)
        /// </summary>
        public string post_content_filtered { get; set; }

        /// <summary>
        /// Gets or sets the Note Parent Post Id (passed in from the API)
        /// </summary>
        public int post_parent { get; set; }

        /// <summary>
        /// Gets or sets the Note GUID (Unique Reference URL) (passed in from the API)
        /// </summary>
        public string guid { get; set; }

        /// <summary>
        /// Gets or sets the Note Menu Order (passed in from the API)
        /// </summary>
        public int menu_order { get; set; }

        /// <summary>
        /// Gets or sets the Note Post Type (passed in from the API)
        /// </summary>
        public string post_type { get; set; }

        /// <summary>
        /// Gets or sets the Note Post MIME Type (passed in from the API)
        /// </summary>
        public string post_mime_type { get; set; }

        /// <summary>
        /// Gets or sets the Note Comment Count (passed in from the API)
        /// </summary>
        public string comment_count { get; set; }

        /// <summary>
        /// Gets or sets the Note Filter (passed in from the API)
        /// </summary>
        public string filter { get; set; }
    }
}
