using Jetty_Mobile.Helpers.APIEndpoints;
using Jetty_Mobile.Helpers.Enums;

namespace Jetty_Mobile.Helpers.Constants
{
    public class ServiceEndpointUrls
    {

        #region Base API Endpoints

        public static string BaseApiAddress
        {
            get
            {
                // Returns the literal token [CurrentDomain], not the stored site domain. Nothing
                // in this getter substitutes it, so every endpoint built from it carries the token
                // in its address. Changing this string changes the prefix of both derived base
                // addresses and of every endpoint in this class.
                return "https://[CurrentDomain]/wp-json";
            }
        }

        public static string BaseJettyAddress
        {
            get
            {
                // Recomputed on every read, but the endpoint properties read it only once, during
                // static initialization. Jetty routes sit under the wp-json root at jetty/vbeta1,
                // e.g. ".../wp-json/jetty/vbeta1/talkingpoints". MediaMonitorSettings reaches the
                // same prefix by joining the base API address with the full jetty/vbeta1 path
                // itself.
                return $"{BaseApiAddress}/jetty/vbeta1";
            }
        }

        public static string BaseWordpressAddress
        {
            get
            {
                // WordPress core REST namespace, used here for posts, users, tags, categories,
                // statuses and the site's taxonomy routes. The JWT login and token validation
                // endpoints do not use it; they hang directly off the wp-json root.
                return $"{BaseApiAddress}/wp/v2";
            }
        }

        #endregion

        #region User

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint UserLogin { get; } = new APIEndpoint(BaseApiAddress, "jwt-auth/v1/token")
            ;

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint ValidateLoginToken { get; } = new APIEndpoint(BaseApiAddress, "jwt-auth/v1/token/validate")
            ;

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetCurrentUserInfo { get; } = new APIEndpoint(BaseWordpressAddress, "users/me")
            .SetDefaultParam("context", "edit");
        #endregion

        #region Talking Points

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint CreateTalkingPoint { get; } = new APIEndpoint(BaseJettyAddress, "talkingpoints");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint DeleteTalkingPoint { get; } = new APIEndpoint(BaseJettyAddress, "talkingpoints")
            .SetDefaultParam("force", true);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetTalkingPointDetail { get; } = new APIEndpoint(BaseJettyAddress, "talkingpoints")
            .SetDefaultParam("context", "edit");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetTalkingPointList { get; } = new APIEndpoint(BaseJettyAddress, "talkingpoints")
            .SetDefaultParam("context", "edit")
            .SetDefaultParam("order", "asc")
            .SetDefaultParam("orderby", $"{ItemOrderBy.menu_order}")
            .SetDefaultParam("per_page", 50)
            .SetDefaultParam("page", 1);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint UpdateTalkingPoint { get; } = new APIEndpoint(BaseJettyAddress, "talkingpoints");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetTalkingPointCategoryList { get; } = new APIEndpoint(BaseWordpressAddress, "talking_points_category")
            .SetDefaultParam("per_page", 10)
            .SetDefaultParam("page", 1);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetTalkingPointCategoryDetail { get; } = new APIEndpoint(BaseWordpressAddress, "talking_points_category");


        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint CreateTalkingPointCategory { get; } = new APIEndpoint(BaseWordpressAddress, "talking_points_category");
        #endregion

        #region Template

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint CreateTemplate { get; } = new APIEndpoint(BaseJettyAddress, "templates");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint DeleteTemplate { get; } = new APIEndpoint(BaseJettyAddress, "templates")
            .SetDefaultParam("force", true);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetTemplateList { get; } = new APIEndpoint(BaseJettyAddress, "Templates")
            .SetDefaultParam("context", "edit")
            .SetDefaultParam("per_page", 10)
            .SetDefaultParam("page", 1)
            .SetDefaultParam("order", "asc")
            .SetDefaultParam("orderby", $"{ItemOrderBy.menu_order}")
            .SetDefaultParam("status", $"{JettyItemStatus.publish},{JettyItemStatus.draft}");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetTemplateDetail { get; } = new APIEndpoint(BaseJettyAddress, "Templates")
            .SetDefaultParam("context", "edit");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint UpdateTemplate { get; } = new APIEndpoint(BaseJettyAddress, "Templates");

        #endregion

        #region Plans and Guides

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetPlansAndGuidesList { get; } = new APIEndpoint(BaseJettyAddress, "plans-and-guides")
            .SetDefaultParam("context", "edit");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetPlanOrGuideDetail { get; } = new APIEndpoint(BaseJettyAddress, "plans-and-guides")
            .SetDefaultParam("context", "edit");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint DeletePlanOrGuide { get; } = new APIEndpoint(BaseJettyAddress, "plans-and-guides")
            .SetDefaultParam("force", true);
        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint UpdatePlanOrGuide { get; } = new APIEndpoint(BaseJettyAddress, "plans-and-guides");

        #endregion

        #region Checklist

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetChecklists { get; } = new APIEndpoint(BaseJettyAddress, "checklists")
            .SetDefaultParam("context", "edit");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetChecklist { get; } = new APIEndpoint(BaseJettyAddress, "checklists")
            .SetDefaultParam("context", "edit");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint DeleteChecklist { get; } = new APIEndpoint(BaseJettyAddress, "checklists")
            .SetDefaultParam("force", true);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetChecklistTasks { get; } = new APIEndpoint(BaseJettyAddress, "tasks")
            .SetDefaultParam("context", "edit")
            .SetDefaultParam("order", "asc")
            .SetDefaultParam("orderby", $"{ItemOrderBy.menu_order}");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint UpdateChecklistTask { get; } = new APIEndpoint(BaseJettyAddress, "tasks");
        #endregion

        #region Team Notes

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint CreateNote { get; } = new APIEndpoint(BaseJettyAddress, "status_board");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetNoteDetail { get; } = new APIEndpoint(BaseJettyAddress, "status_board")
            .SetDefaultParam("context", "edit");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetNoteList { get; } = new APIEndpoint(BaseJettyAddress, "status_board")
            .SetDefaultParam("context", "edit")
            .SetDefaultParam("per_page", 50)
            .SetDefaultParam("page", 1);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint UpdateNote { get; } = new APIEndpoint(BaseJettyAddress, "status_board");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint DeleteNote { get; } = new APIEndpoint(BaseJettyAddress, "status_board")
            .SetDefaultParam("force", true);
        #endregion


        #region Inquries

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint CreateInquiry { get; } = new APIEndpoint(BaseJettyAddress, "inquiries/");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint CreateInquiryActivity { get; } = new APIEndpoint(BaseJettyAddress, "inquiries/responses");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetInquiryList { get; } = new APIEndpoint(BaseJettyAddress, "inquiries")
            .SetDefaultParam("context", "edit")
            .SetDefaultParam("per_page", 50)
            .SetDefaultParam("page", 1);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetInquiryDetail { get; } = new APIEndpoint(BaseJettyAddress, "inquiries")
            .SetDefaultParam("context", "edit");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint UpdateInquiry { get; } = new APIEndpoint(BaseJettyAddress, "inquiries");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint DeleteInquiry { get; } = new APIEndpoint(BaseJettyAddress, "inquiries")
            .SetDefaultParam("force", true);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetInquiryCategoryList { get; } = new APIEndpoint(BaseWordpressAddress, "inquiry_category");
        #endregion

        #region Tag or Hashtag
        
        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint CreateTag { get; } = new APIEndpoint(BaseWordpressAddress, "tags");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint DeleteTag { get; } = new APIEndpoint(BaseWordpressAddress, "tags");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetTagList { get; } = new APIEndpoint(BaseWordpressAddress, "tags");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetTagDetail { get; } = new APIEndpoint(BaseWordpressAddress, "tags");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint UpdateTag { get; } = new APIEndpoint(BaseWordpressAddress, "tags");
        #endregion

        #region Status

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetStatusList { get; } = new APIEndpoint(BaseWordpressAddress, "statuses")
            .SetDefaultParam("context", "edit");
        #endregion

        #region WP Post

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint CreatePost { get; } = new APIEndpoint(BaseWordpressAddress, "posts");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint DeletePost { get; } = new APIEndpoint(BaseWordpressAddress, "posts")
            .SetDefaultParam("force", true);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetPostList { get; } = new APIEndpoint(BaseWordpressAddress, "posts")
            .SetDefaultParam("context", "edit")
            .SetDefaultParam("status", "any")
            .SetDefaultParam("per_page", 50)
            .SetDefaultParam("page", 1)
            ;

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetPostDetail { get; } = new APIEndpoint(BaseWordpressAddress, "posts")
            .SetDefaultParam("context", "edit");

        // <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint UpdatePost { get; } = new APIEndpoint(BaseWordpressAddress, "posts");

        // <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetPostCategoryList { get; } = new APIEndpoint(BaseWordpressAddress, "categories")
            .SetDefaultParam("per_page", 100)
            .SetDefaultParam("page", 1);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetPostCategoryDetail { get; } = new APIEndpoint(BaseWordpressAddress, "categories");

        #endregion

        #region Approver

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetExternalApproverList { get; } = new APIEndpoint(BaseJettyAddress, "approvals/external-approvers");

        #endregion

        #region Media Monitor

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint MediaMonitorSettings { get; } = new APIEndpoint(BaseApiAddress, "jetty/vbeta1/media-monitor/settings");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetNotifiedMediaList { get; } = new APIEndpoint("https://api.listen.notified.com/api/listen/mentions/");
        #endregion

        #region Contact

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetContactList { get; } = new APIEndpoint(BaseWordpressAddress, "users")
            .SetDefaultParam("context", "edit")
            .SetDefaultParam("per_page", 50)
            .SetDefaultParam("page", 1); 

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetContactTags { get; } = new APIEndpoint(BaseWordpressAddress, "user_tags");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetContactSubscriptions { get; } = new APIEndpoint(BaseWordpressAddress, "subscriptions");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetContactGroups { get; } = new APIEndpoint(BaseWordpressAddress, "groups");
        #endregion

        #region User

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetUserList { get; } = new APIEndpoint(BaseWordpressAddress, "users")
            .SetDefaultParam("context", "edit")
            .SetDefaultParam("per_page", 50)
            .SetDefaultParam("page", 1);

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint GetUserDetail { get; } = new APIEndpoint(BaseWordpressAddress, "users")
            .SetDefaultParam("context", "edit");

        /// <summary>
        /// The method (GET/POST) to use this API
        /// </summary>
        public static APIEndpoint UpdateUser { get; } = new APIEndpoint(BaseWordpressAddress, "users");
        #endregion
    }
}
