using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using Newtonsoft.Json;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.MyAccount;
using Jetty_Mobile.Models.Tags;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Resources.Localization;
using static Jetty_Mobile.Helpers.Constants.AppColors;
using static Jetty_Mobile.Helpers.Constants.AppImages;

namespace Jetty_Mobile.Models.Posts
{
    /// <summary>
    /// Base (shared) model used by both new and existing posts
    /// </summary>
    public class PostBaseModel : BaseModel
    {
        #region Custom Member Fields

        /// <summary>
        /// Gets or sets the Post ID (passed in from the API)
        /// </summary>
        public new int? id { get => base.id; set => base.id = value ?? 0; }

        /// <summary>
        /// Gets whether or not this is a new post (Id = 0)
        /// </summary>
        public bool IsNewPost => id == null || id == 0;

        /// <summary>
        /// Gets whether or not this is an existing post (Id > 0)
        /// </summary>
        public bool IsExistingPost => (id != null && id != 0);


        /// <summary>
        /// Gets or sets the Post created date in the site's time
        /// </summary>
        public DateTime date { get; set; }

        /// <summary>
        /// Gets the post creation date formatted for display
        /// </summary>
        [JsonIgnore] public string PostDateTime => DateTimeUtils.FormatDateTime(date);

        /// <summary>
        /// Gets a friendly formatted version of the Post Date
        /// </summary>
        [JsonIgnore]
        public string TimeAgo => DateTimeUtils.FormatDateTime(date_gmt);

        /// <summary>
        /// Gets or sets the Post created date in GMT
        /// </summary>
        public DateTime date_gmt { get; set; }

        /// <summary>
        /// Gets or sets the Post GUID
        /// </summary>
        public ItemContent guid { get; set; }

        /// <summary>
        /// Gets or sets the Post modified date in the site's time
        /// </summary>
        public DateTime modified { get; set; }

        /// <summary>
        /// Gets or sets the Post modified date in GMT
        /// </summary>
        public DateTime modified_gmt { get; set; }

        /// <summary>
        /// Gets or sets the Post URL Slug
        /// </summary>
        public string slug { get; set; }

        /// <summary>
        /// Gets or sets the Post Publishing Status
        /// </summary>
        public string status { get; set; }


        /// <summary>
        /// Gets whether or not this is a published post
        /// </summary>
        [JsonIgnore]
        public bool IsPublished =>
            StringUtil.ValueOrDefault(status, "", StringUtil.StringCaseConversion.ToLowerCase).Equals("publish");

        /// <summary>
        /// Gets whether or not this is NOT a published post
        /// </summary>
        [JsonIgnore]
        public bool NotPublished =>
            !StringUtil.ValueOrDefault(status, "", StringUtil.StringCaseConversion.ToLowerCase).Equals("publish");

        /// <summary>
        /// Gets whether or not this post can be Published
        /// </summary>
        [JsonIgnore]
        public bool CanPublish => id == null || id == 0 ? false : NotPublished;


        /// <summary>
        /// Gets the current status of the post (ie... Published, Draft, Future, Pending, etc...) formatted for display
        /// </summary>
        [JsonIgnore]
        public string DisplayStatus
        {
            get
            {
                // A null or unlisted status reaches the default branch. Matching uses the
                // lower-cased value, so a status of "Publish" also counts as published.
                switch (StringUtil.ValueOrDefault(status, "", StringUtil.StringCaseConversion.ToLowerCase))
                {
                    case "publish":
                        return "Published";
                    case "future":
                        return "Future";
                    case "draft":
                        return "Draft";
                    case "pending":
                        return "Pending";
                    default:
                        // Unknown statuses such as "private" are labelled "Draft", so they look
                        // the same as real drafts in PostInfo.
                        return "Draft";
                }
            }
        }

        /// <summary>
        /// Gets or sets the Post Type
        /// </summary>
        public string type { get; set; }


        /// <summary>
        /// Gets the header information for this post
        /// </summary>
        [JsonIgnore]
        public string PostInfo
        {
            get
            {
                // The fallback applies only when fullAuthor is null. An author object with a null
                // name still yields "Published by " with nothing after it.
                var authorName = "Unknown";
                if (fullAuthor != null)
                    authorName = fullAuthor.name;

                // For example, "Draft by Jane Doe".
                return DisplayStatus + " by " + authorName;
            }
        }

        /// <summary>
        /// Gets the Background Color of the Post Header
        /// </summary>
        [JsonIgnore]
        public Color PostHeaderBackground
        {
            get
            {
                // Only "publish" gets the blue header. Future, pending and any unknown status
                // share the gray one, matching the IsPublished test.
                switch (StringUtil.ValueOrDefault(status, "", StringUtil.StringCaseConversion.ToLowerCase))
                {
                    case "publish":
                        return JettyDarkBlue;
                    default:
                        return DarkerGray;
                }
            }
        }


        /// <summary>
        /// Gets the Background Color of the Post Body
        /// </summary>
        [JsonIgnore]
        public Color PostBodyBackground
        {
            get
            {
                switch (StringUtil.ValueOrDefault(status, "", StringUtil.StringCaseConversion.ToLowerCase))
                {
                    case "publish":
                        return JettyBlue;
                    default:
                        return Gray;
                }
            }
        }


        /// <summary>
        /// Gets the Icon to Display the Published Status
        /// </summary>
        [JsonIgnore]
        public ImageSource PostPublishedIcon
        {
            get
            {
                // Uses the same rule as PostHeaderBackground: the news icon shows only for
                // "publish" and the draft icon for everything else.
                switch (StringUtil.ValueOrDefault(status, "", StringUtil.StringCaseConversion.ToLowerCase))
                {
                    case "publish":
                        return JettyPostNewsIconWhite;
                    default:
                        return JettyPostDraftIconWhite;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Post URL
        /// </summary>
        public string link { get; set; }

        /// <summary>
        /// Gets the actual Post Title / Name (HTML decoded)
        /// </summary>
        [JsonIgnore]
        public string titleText =>
            System.Web.HttpUtility.HtmlDecode(ItemContent.RawValueOrDefault(title, "",
                StringUtil.StringCaseConversion.None));

        /// <summary>
        /// Gets or sets the Post Title / Name
        /// </summary>
        public ItemContent title { get; set; }

        /// <summary>
        /// Gets the actual Post Content / Body
        /// </summary>
        [JsonIgnore]
        public string contentText =>
            ItemContent.RawValueOrDefault(content, "", StringUtil.StringCaseConversion.None, 0, true, true);

        /// <summary>
        /// Gets the actual Post Content / Body (STRIPPED of all rendered HTML)
        /// </summary>
        [JsonIgnore]
        public string contentExcerpt =>
            ItemContent.RawValueOrDefault(content, "", StringUtil.StringCaseConversion.None, 250, true, true);

        /// <summary>
        /// Gets or sets the Post Content / Body
        /// </summary>
        public ItemContent content { get; set; }

        /// <summary>
        /// Gets or sets the Post Excerpt
        /// </summary>
        public ItemContent excerpt { get; set; }

        /// <summary>
        /// Gets or sets the Post Author Id
        /// </summary>
        public int author { get; set; }

        /// <summary>
        /// Gets or sets the full Post Author information
        /// </summary>
        public UserModel fullAuthor { get; set; }

        /// <summary>
        /// Gets or sets the Post Featured Media Id
        /// </summary>
        public int featured_media { get; set; }

        /// <summary>
        /// Gets or sets the Post Comment Status
        /// </summary>
        public string comment_status { get; set; }

        /// <summary>
        /// Gets or sets the Post Ping Status
        /// </summary>
        public string ping_status { get; set; }

        /// <summary>
        /// Gets or sets whether or not this post is sticky
        /// </summary>
        public bool sticky { get; set; }

        /// <summary>
        /// Gets or sets the Post Page Template
        /// </summary>
        public string template { get; set; }

        /// <summary>
        /// Gets or sets the Post Format
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// Gets or sets the External Approvals for this post
        /// </summary>
        public List<PostExternalApproval> external_approvals { get; set; }


        /// <summary>
        /// Gets a display list of the External Approvers
        /// </summary>
        [JsonIgnore]
        public string ExternalApprovers
        {
            get
            {
                var approvers = "";
                // A null approvals list is treated as empty, which gives "None".
                foreach (var approval in external_approvals ?? new List<PostExternalApproval>())
                {
                    // Only active approvals (status true) are listed. New entries from
                    // SetDefaultExternalApprovers start inactive, so they are not shown until
                    // toggled.
                    if (approval.status)
                    {
                        if (approvers == "")
                            approvers = approval.ApproverName;
                        else
                            approvers = approvers + ", " + approval.ApproverName;
                    }
                }

                // For example, two active approvers give "Ann, Bob" and none gives "None". An
                // active approval with no approver adds an empty name.
                return approvers == "" ? "None" : approvers;
            }
        }

        /// <summary>
        /// Gets or sets the Category Ids for this post
        /// </summary>
        public List<int> categories { get; set; }

        /// <summary>
        /// Gets or sets the full Category list for this post
        /// </summary>
        public List<CategoryModel> fullCategoryList { get; set; }


        /// <summary>
        /// Gets a single display list of the Categories this post has
        /// </summary>
        [JsonIgnore]
        public string categoryDisplay
        {
            get
            {
                // This falls back to EmptyListDisplay, unlike CategoriesAndTags, which falls back
                // to "".
                var catDisplay = AppStrings.EmptyListDisplay;

                if ((fullCategoryList != null) && (fullCategoryList.Count > 0))
                {
                    catDisplay = string.Join(", ",
                        fullCategoryList.Select(c => c.name).ToArray());
                }

                return catDisplay;
            }
        }

        /// <summary>
        /// Gets a single display list of all Categories and Tags this post has
        /// </summary>
        [JsonIgnore]
        public string CategoriesAndTags
        {
            get
            {
                // These must start as "", not EmptyListDisplay, because HasCategoriesAndTags
                // treats an empty result as having nothing.
                var catDisplay = "";
                var tagDisplay = "";

                if ((fullCategoryList != null) && (fullCategoryList.Count > 0))
                {
                    catDisplay = string.Join(", ",
                        fullCategoryList.Select(c => c.name).ToArray());
                }

                if ((fullTagList != null) && (fullTagList.Count > 0))
                {
                    tagDisplay = string.Join(", ",
                        fullTagList.Select(c => c.name).ToArray());
                }

                // For example, categories "News" and tags "Urgent" give "News, Urgent". With tags
                // only the result is "Urgent", with no leading comma.
                if (tagDisplay != "")
                {
                    if (catDisplay == "")
                        catDisplay = tagDisplay;
                    else
                        catDisplay = catDisplay + ", " + tagDisplay;
                }

                return catDisplay;
            }
        }

        /// <summary>
        /// Gets whether or not this post has any Categories or Tags
        /// </summary>
        [JsonIgnore]
        public bool HasCategoriesAndTags => !string.IsNullOrEmpty(CategoriesAndTags);

        /// <summary>
        /// Gets the Icon to Display for Tags
        /// </summary>
        [JsonIgnore]
        public ImageSource TagsIcon => JettyPostTagsIcon;

        /// <summary>
        /// Gets or sets the Tag Ids for this post
        /// </summary>
        public List<int> tags { get; set; }

        /// <summary>
        /// Gets or sets the full Tag list for this post
        /// </summary>
        public List<TagModel> fullTagList { get; set; }

        /// <summary>
        /// Gets a single display list of the Tags for this post
        /// </summary>
        [JsonIgnore]
        public string tagDisplay
        {
            get
            {
                // Shown when fullTagList is null or empty. The tags id list is not consulted here.
                var display = AppStrings.EmptyListDisplay;

                if ((fullTagList != null) && (fullTagList.Count > 0))
                {
                    display = string.Join(", ",
                        fullTagList.Select(c => c.name).ToArray());
                }

                return display;
            }
        }

        /// <summary>
        /// Gets or sets the Post Folders
        /// </summary>
        public List<string> post_folder { get; set; }

        /// <summary>
        /// Gets or sets the Post Followers
        /// </summary>
        public List<UserModel> followers { get; set; }

        #endregion


        #region Custom Member Methods

        /// <summary>
        /// Constructor for the Base Post Model
        /// </summary>
        public PostBaseModel()
        {
            // Title, content and excerpt start non-null so the text getters have an object to
            // read. The lists stay null until they are assigned.
            title = new ItemContent();
            content = new ItemContent();
            excerpt = new ItemContent();
        }

        /// <summary>
        /// Constructor for the Base post Model (Based upon the current user)
        /// </summary>
        public PostBaseModel(MyAccountModel currentUser)
        {
            // A new post starts as a draft, so NotPublished is true.
            status = "draft";
            // currentUser must not be null. It supplies both the author id and the author object.
            author = currentUser.MyAccountID;
            fullAuthor = currentUser.BaseUser;
            comment_status = "open";
            featured_media = 0;
            link = "";
            ping_status = "open";
            slug = "";
            template = "";
            type = "post";
            // The local and UTC clocks are read separately. TimeAgo formats date_gmt and
            // PostDateTime formats date.
            date = DateTime.Now;
            date_gmt = DateTime.UtcNow;
            modified = DateTime.Now;
            modified_gmt = DateTime.UtcNow;
            // These are empty content objects rather than null, so titleText and contentText
            // return "".
            title = ItemContent.BuildSampleContent("");
            content = ItemContent.BuildSampleContent("");
            excerpt = ItemContent.BuildSampleContent("");
            // The lists start empty so callers can Add without null checks. external_approvals
            // stays null until SetDefaultExternalApprovers creates it.
            post_folder = new List<string>();
            tags = new List<int>();
            fullTagList = new List<TagModel>();
            followers = new List<UserModel>();
            categories = new List<int>();
            fullCategoryList = new List<CategoryModel>();
        }

        /// <summary>
        /// Constructor for the Base Post Model (Based upon an existing post record)
        /// </summary>
        public PostBaseModel(PostModel post)
        {
            // A null id from the source is stored as 0 by the id setter.
            id = post.id;
            status = post.status;
            guid = post.guid;
            author = post.author;
            fullAuthor = post.fullAuthor;
            comment_status = post.comment_status;
            featured_media = post.featured_media;
            link = post.link;
            ping_status = post.ping_status;
            slug = post.slug;
            template = post.template;
            type = post.type;
            sticky = post.sticky;
            format = post.format;
            date = post.date;
            date_gmt = post.date_gmt;
            modified = post.modified;
            modified_gmt = post.modified_gmt;
            title = post.title;
            content = post.content;
            excerpt = post.excerpt;
            // The lists are assigned by reference, not copied. Adding a tag or follower through
            // either model changes both.
            post_folder = post.post_folder;
            tags = post.tags;
            fullTagList = post.fullTagList;
            followers = post.followers;
            categories = post.categories;
            fullCategoryList = post.fullCategoryList;
            // approval_status is not carried over because this base type has no such field.
            external_approvals = post.external_approvals;
        }


        /// <summary>
        /// Preloads a Sample Post Model into the class
        /// </summary>
        public static PostBaseModel BuildSamplePost()
        {
            var Data = new PostBaseModel();
            Data.date = DateTime.Now;
            Data.date_gmt = DateTime.Now;
            Data.guid = ItemContent.BuildSampleContent(new Guid().ToString());
            Data.modified = DateTime.Now;
            Data.modified_gmt = DateTime.Now;
            Data.slug = "Sample Post";
            Data.status = "publish";
            Data.type = "post";
            Data.link = "https://www.google.com";
            Data.title = ItemContent.BuildSampleContent("Sample Post");
            Data.content = ItemContent.BuildSampleContent(
                "This is a sample post to test out the rendering of posts in the post list.");
            Data.excerpt = ItemContent.BuildSampleContent("My little sample post.");
            Data.fullAuthor = UserModel.BuildSampleUser("John", "Doe");
            Data.comment_status = "comment";
            Data.ping_status = "ping";
            Data.sticky = false;
            Data.template = "template";
            Data.format = "format";
            // categories and external_approvals are left null, so categoryDisplay shows
            // EmptyListDisplay and ExternalApprovers shows "None".
            Data.post_folder = new List<string>();

            Data.tags = new List<int>();
            // Tag id 1 is paired with the single sample tag below.
            Data.tags.Add(1);
            Data.fullTagList = new List<TagModel>();
            Data.fullTagList.Add(TagModel.BuildSampleTag("Example"));

            Data.followers = new List<UserModel>();
            Data.followers.Add(UserModel.BuildSampleUser("Jane", "Doe"));

            return Data;
        }

        /// <summary>
        /// Sets the Default List of External Approvers for New Posts
        /// </summary>
        public void SetDefaultExternalApprovers(IEnumerable<ApproverModel> approvers)
        {
            // The list is created only when missing. Existing entries are kept, so calling this
            // twice adds every approver twice.
            if (external_approvals == null)
                external_approvals = new List<PostExternalApproval>();

            // approvers must not be null, or foreach throws.
            foreach (var approver in approvers)
            {
                // status keeps its default of false, so each new approval starts inactive.
                var approval = new PostExternalApproval();
                approval.approver = new PostExternalApprover(approver.id, approver.name, approver.archived);
                external_approvals.Add(approval);
            }
        }

        /// <summary>
        /// Forces the UI to get updated after we've made some changes to this model
        /// </summary>
        public void ForceUIUpdate()
        {
            // Derived values raise no change events of their own, so call this after editing the
            // title, content, tags or categories. Only these three are raised. Bindings to
            // categoryDisplay or tagDisplay are not refreshed here.
            OnPropertyChanged("titleText");
            OnPropertyChanged("contentText");
            OnPropertyChanged("CategoriesAndTags");
        }


        /// <summary>
        /// Sets the model up to we can publish
        /// </summary>
        public void MarkAsPublished()
        {
            // Update missing Author Information
            status = "publish";
            // Only the local-time fields are updated. date_gmt and modified_gmt keep their earlier
            // values.
            date = DateTime.Now;
            modified = DateTime.Now;
            // The author is reassigned to the signed-in user, whoever created the post.
            author = AppSettings.UserID;
            // fullAuthor must not be null. The object is changed in place, so any other holder of
            // the same UserModel, such as the account's BaseUser, sees the new id and name.
            fullAuthor.id = AppSettings.UserID;
            fullAuthor.name = AppSettings.UserFullName;

            // Update UI Notifications
            OnPropertyChanged("status");
            // Notifications are raised after all fields are set so bindings read consistent
            // values. DisplayStatus, PostInfo and the colour and icon properties are not raised
            // here.
            OnPropertyChanged("date");
            OnPropertyChanged("modified");
            OnPropertyChanged("author");
            OnPropertyChanged("fullAuthor");
            OnPropertyChanged("IsPublished");
            OnPropertyChanged("NotPublished");
            OnPropertyChanged("CanPublish");
        }

        #endregion
    }
}
