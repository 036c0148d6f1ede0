using System;
using System.Collections.Generic;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.MyAccount;
using Jetty_Mobile.Models.Tags;
using Jetty_Mobile.Models.Users;

namespace Jetty_Mobile.Models.Posts
{
    /// <summary>
    /// Model used to represent a post object
    /// </summary>
    public class PostModel : PostBaseModel
    {
        #region Custom Member Fields

        /// <summary>
        /// Gets or sets the Internal Approval information
        /// </summary>
        public PostInternalApproval approval_status { get; set; }

        /// <summary>
        /// Gets the current approval status of a post formatted for display
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public string ApprovalStatus
        {
            get
            {
                // With no approval record the status is "Unapproved". Otherwise the server value
                // is title-cased, so "approved" becomes "Approved", which IsApproved compares
                // exactly.
                if (approval_status == null)
                    return "Unapproved";
                else
                {
                    // A record with a null status gives "", which is neither "Approved" nor
                    // "Unapproved", so ShowAllowApprovalRequest is false.
                    return StringUtil.ValueOrDefault(approval_status.status, "",
                        StringUtil.StringCaseConversion.ToTitleCase);
                }
            }
        }


        /// <summary>
        /// Gets whether or not this post has been approved for publishing
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public bool IsApproved => ApprovalStatus == "Approved";

        /// <summary>
        /// Gets whether or not this post has not been approved for publishing
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public bool IsNotApproved => ApprovalStatus != "Approved";


        /// <summary>
        /// Gets whether or not the approval request button should be shown or not
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public bool ShowAllowApprovalRequest => ApprovalStatus == "Unapproved" && NotPublished;


        /// <summary>
        /// Gets the name of the user that approved this post (if applicable)
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public string ApprovedBy
        {
            get
            {
                if (approval_status == null)
                    return "";
                else
                {
                    // A record with no approver yields "", the same as having no record.
                    return StringUtil.ValueOrDefault(approval_status.approver?.name, "",
                        StringUtil.StringCaseConversion.None);
                }
            }
        }


        /// <summary>
        /// Gets the date that this post was approved (if applicable)
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public string ApprovedOn
        {
            get
            {
                // The API string is passed through unparsed and can be null when date_of_approval
                // is null.
                if (approval_status == null)
                    return "";
                else
                    return approval_status.ApprovalDateTime;
            }
        }


        /// <summary>
        /// Gets whether or not this post is allowed to be approved
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute()]
        public bool AllowExternalApproval => true;

        #endregion


        #region Custom Member Methods

        /// <summary>
        /// Constructor for the Post Model
        /// </summary>
        public PostModel()
        {
        }


        /// <summary>
        /// Constructor for the Post Model (Based upon the current user)
        /// </summary>
        public PostModel(MyAccountModel currentUser)
        {
            // This sets the same defaults as PostBaseModel(MyAccountModel), so keep the two in
            // step. The parameterless base constructor runs first, and its content objects are
            // replaced here.
            status = "draft";
            author = currentUser.MyAccountID;
            fullAuthor = currentUser.BaseUser;
            comment_status = "open";
            featured_media = 0;
            link = "";
            ping_status = "open";
            slug = "";
            template = "";
            type = "post";
            date = DateTime.Now;
            date_gmt = DateTime.UtcNow;
            modified = DateTime.Now;
            modified_gmt = DateTime.UtcNow;
            title = ItemContent.BuildSampleContent("");
            content = ItemContent.BuildSampleContent("");
            excerpt = ItemContent.BuildSampleContent("");
            post_folder = new List<string>();
            tags = new List<int>();
            fullTagList = new List<TagModel>();
            followers = new List<UserModel>();
            categories = new List<int>();
            fullCategoryList = new List<CategoryModel>();
        }

        /// <summary>
        /// Preloads a Sample Post Model into the class
        /// </summary>
        public static new PostModel BuildSamplePost()
        {
            // This hides the base builder so callers get a PostModel. approval_status stays null,
            // so the sample reads as "Unapproved", and its "publish" status keeps
            // ShowAllowApprovalRequest false.
            var Data = new PostModel();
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
            Data.post_folder = new List<string>();

            Data.tags = new List<int>();
            Data.tags.Add(1);
            Data.fullTagList = new List<TagModel>();
            Data.fullTagList.Add(TagModel.BuildSampleTag("Example"));

            Data.followers = new List<UserModel>();
            Data.followers.Add(UserModel.BuildSampleUser("Jane", "Doe"));

            return Data;
        }


        /// <summary>
        /// Triggers the UI to update all of the Approval Display Information
        /// </summary>
        public void OnApprovalStatusChanged()
        {
            // Call this after replacing or editing approval_status. IsApproved, IsNotApproved,
            // ApprovedBy and ApprovedOn are not raised here.
            OnPropertyChanged("approval_status");
            OnPropertyChanged("ApprovalStatus");
            OnPropertyChanged("ShowAllowApprovalRequest");
        }

        #endregion
    }
}
