using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.Extensions;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Users;
using System;
using System.Collections.Generic;
using System.Linq;
using Jetty_Mobile.Models.Common;
using Newtonsoft.Json;

namespace Jetty_Mobile.Models.Notes
{
    /// <summary>
    /// Model used to represent a Note object (Based off of the default WordPress API Posts schema)
    /// </summary>
    public class NoteModel : BaseModel
    {
        #region Custom Member Fields

        /// <summary>
        /// Gets or sets the Note ID (passed in from the API)
        /// </summary>
        public new int? id { get => base.id; set => base.id = value ?? 0; }


        /// <summary>
        /// Gets or sets the Note created date in the site's time
        /// </summary>
        public DateTime? date { get; set; }

        /// <summary>
        /// Gets or sets the Note created date in GMT
        /// </summary>
        public DateTime? date_gmt { get; set; }

        /// <summary>
        /// Gets or sets the Note modified date in the site's timezone
        /// </summary>
        public DateTime? modified { get; set; }

        /// <summary>
        /// Gets or sets the Note modified date in GMT
        /// </summary>
        public DateTime? modified_gmt { get; set; }

        /// <summary>
        /// Gets or sets the Note URL Slug
        /// </summary>
        public string slug { get; set; }

        /// <summary>
        /// Gets or sets the Note Publishing Status
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// Gets or sets the Note Type
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// Gets or sets the Note URL
        /// </summary>
        public string link { get; set; }


        /// <summary>
        /// Gets the actual Note Title / Name
        /// </summary>
        [JsonIgnore()]
        public string titleText =>
            ItemContent.RenderedValueOrDefault(title, "", StringUtil.StringCaseConversion.None);

        /// <summary>
        /// Gets or sets the Note Title / Name
        /// </summary>
        public ItemContent title { get; set; }

        /// <summary>
        /// Gets whether or not this note (title) is read only or not
        /// </summary>
        [JsonIgnore()]
        public bool IsTitleReadOnly => titleText.Contains(": Notes");


        /// <summary>
        /// Gets the actual Note Body / Contents (The full rendered HTML content)
        /// </summary>
        [JsonIgnore()]
        public string contentText =>
            ItemContent.RenderedValueOrDefault(content, "", StringUtil.StringCaseConversion.None);

        /// <summary>
        /// Gets the EXERPT for the actual Note Body / Contents (Stripped of all HTML content and translated in to plain text)
        /// </summary>
        [JsonIgnore()]
        public string contentExcerpt =>
            ItemContent.RawValueOrDefault(content, "<Empty Note>", StringUtil.StringCaseConversion.None, 100, true, true);


        /// <summary>
        /// Gets formatted display version of the Note Created Date (based upon GMT time)
        /// </summary>
        [JsonIgnore()]
        public string TimeAgo
        {
            get
            {
                var returnValue = string.Empty;
                // Empty when no GMT creation date is present. The site-local date is not used as a
                // fallback.
                if (date_gmt.HasValue)
                    returnValue = date_gmt.Value.AsTimeAgo();
                return returnValue;
            }
        }

        /// <summary>
        /// Gets the Note creation date formatted for display
        /// </summary>
        [JsonIgnore()]
        public string NoteDateTime => DateTimeUtils.FormatDateTime(date);


        /// <summary>
        /// Gets the Background Color of the Note Header
        /// </summary>
        [JsonIgnore()]
        public Color NoteHeaderBackground
        {
            get
            {
                // Only "publish", in any letter case, gets the blue header. Every other status is
                // gray.
                switch (status.ToLower())
                {
                    case "publish":
                        return AppColors.JettyDarkBlue;
                    default:
                        return AppColors.DarkerGray;
                }
            }
        }


        /// <summary>
        /// Gets the Background Color of the Note Body
        /// </summary>
        [JsonIgnore()]
        public Color NoteBodyBackground
        {
            get
            {
                // Mirrors the header rule, so the header and body colors always change together.
                switch (status.ToLower())
                {
                    case "publish":
                        return AppColors.JettyBlue;
                    default:
                        return AppColors.Gray;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Note Content / Body
        /// </summary>
        public ItemContent content { get; set; }

        /// <summary>
        /// Gets or sets the Note Page Template
        /// </summary>
        public string template { get; set; }

        /// <summary>
        /// Gets or sets the Note Followers
        /// </summary>
        public List<UserModel> followers { get; set; }

        #endregion


        #region Custom Member Methods

        /// <summary>
        /// Constructor for the Note Model
        /// </summary>
        public NoteModel()
        {
            // title and content start non-null so the text getters have an object to read. status
            // stays null until set.
            title = new ItemContent();
            content = new ItemContent();
        }


        /// <summary>
        /// Constructor for the Note Model
        /// </summary>
        public NoteModel(string title, string contents, JettyItemStatus status)
        {
            // raw and rendered start identical, since both are set from the same input.
            this.title = new ItemContent
            {
                raw = title,
                rendered = title,
            };

            content = new ItemContent
            {
                raw = contents,
                rendered = contents,
            };

            // Stored as the enum name, so the color checks compare against that name lower-cased.
            this.status = status.ToString();
        }

        /// <summary>
        /// Cleans up the model by stripping any of the extra HTML coding WordPress mishandles as it handles notes through the API
        /// </summary>
        public void CleanupModel()
        {
            // A null title or content is replaced with an empty item before anything reads it.
            if (title == null)
                title = new ItemContent {raw = "", rendered = ""};
            else
            {
                // title.raw is always rebuilt from rendered, overwriting any raw value already
                // present.
                title.raw = HtmlUtil.StripTags(title.rendered);
            }

            if (content == null)
                content = new ItemContent {raw = "", rendered = ""};
            else
            {
                // Unlike the title, an existing content.raw is kept. Only a null one is rebuilt
                // from rendered.
                if (content.raw is null)
                {
                    content.raw = HtmlUtil.StripTags(content.rendered);
                }
            }
        }


        /// <summary>
        /// Forces the UI to get updated after we've made some changes to this model
        /// </summary>
        public void ForceUIUpdate()
        {
            // Raised by hand because these values are computed. contentExcerpt and IsTitleReadOnly
            // are not notified by this call.
            OnPropertyChanged("titleText");
            OnPropertyChanged("contentText");
        }

        #endregion
    }
}
