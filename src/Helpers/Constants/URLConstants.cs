/*
 * Builds full request addresses for the prinelor/v1 REST routes by appending each route path to
 * ServiceEndpointUrls.BaseApiAddress plus a slash. Every member is a get-only expression-bodied
 * property, so the string is rebuilt on each read and follows any later change to the base address
 * instead of being fixed when the type loads. Routes ending in %s carry a placeholder for an item
 * ID that the caller has to replace, because this class does no substitution itself.
 */
namespace Jetty_Mobile.Helpers.Constants
{
    public static class PrinelorUrlConstants
    {
        /// <summary>
        /// All routes are built on this value. It adds exactly one slash, so each route path below
        /// is written without a leading slash. For example, a base address B gives
        /// B/prinelor/v1/test_connection for TestConnection.
        /// </summary>
        private static string WORDPRESS_SITE_URL => ServiceEndpointUrls.BaseApiAddress + "/";
        public static string TestConnection => WORDPRESS_SITE_URL + "prinelor/v1/test_connection";

        #region Presentation Requests
        /// <summary>
        /// Create and list take no ID. Get, update, clone and delete end in the %s placeholder,
        /// which must be replaced before the address is used.
        /// </summary>
        public static string CreatePresentation => WORDPRESS_SITE_URL + "prinelor/v1/presentation/create";
        public static string GetPresentationDetail => WORDPRESS_SITE_URL + "prinelor/v1/presentation/get/%s";
        public static string GetPresentationList => WORDPRESS_SITE_URL + "prinelor/v1/presentation/list";
        public static string UpdatePresentation => WORDPRESS_SITE_URL + "prinelor/v1/presentation/update/%s";
        public static string ClonePresentation => WORDPRESS_SITE_URL + "prinelor/v1/presentation/clone/%s";
        public static string DeletePresentation => WORDPRESS_SITE_URL + "prinelor/v1/presentation/delete/%s";
        #endregion

        #region Category Requests
        /// <summary>
        /// These are plain strings, so a wrong path segment only shows up as a server error at run
        /// time. Talking points use the plural segment talking-points-category, unlike the singular
        /// segments of the other categories.
        /// </summary>
        public static string GetPresentationCategoryList => WORDPRESS_SITE_URL + "prinelor/v1/presentation-category/list";
        public static string GetFaqCategoryList => WORDPRESS_SITE_URL + "prinelor/v1/faq-category/list";
        public static string GetTalkingPointCategoryList => WORDPRESS_SITE_URL + "prinelor/v1/talking-points-category/list";
        public static string GetTestimonialCategoryList => WORDPRESS_SITE_URL + "prinelor/v1/testimonial-category/list";
        /// <summary>
        /// This is a separate route beside list under the same category segment. It takes no ID
        /// placeholder and uses an underscore in its final segment.
        /// </summary>
        public static string GetTestimonialCategoryCollections => WORDPRESS_SITE_URL + "prinelor/v1/testimonial-category/get_collections";
        public static string GetArticleCategoryList => WORDPRESS_SITE_URL + "prinelor/v1/article-category/list";
        #endregion

        #region Create Category Requests
        /// <summary>
        /// Each create route uses the same segment as its list route above, with create in place of
        /// list.
        /// </summary>
        public static string CreatePresentationCategory => WORDPRESS_SITE_URL + "prinelor/v1/presentation-category/create";
        public static string CreateFaqCategory => WORDPRESS_SITE_URL + "prinelor/v1/faq-category/create";
        public static string CreateTalkingPointCategory => WORDPRESS_SITE_URL + "prinelor/v1/talking-points-category/create";
        public static string CreateTestimonialCategory => WORDPRESS_SITE_URL + "prinelor/v1/testimonial-category/create";
        public static string CreateArticleCategory => WORDPRESS_SITE_URL + "prinelor/v1/article-category/create";
        #endregion

        #region FAQs
        /// <summary>
        /// FAQs follow the same five-route pattern as tags, talking points and articles: create and
        /// list have no ID, and delete, get and update end in %s.
        /// </summary>
        public static string CreateFAQ => WORDPRESS_SITE_URL + "prinelor/v1/faq/create";
        public static string DeleteFAQ => WORDPRESS_SITE_URL + "prinelor/v1/faq/delete/%s";
        public static string GetFAQDetail => WORDPRESS_SITE_URL + "prinelor/v1/faq/get/%s";
        public static string GetFAQList => WORDPRESS_SITE_URL + "prinelor/v1/faq/list";
        public static string UpdateFAQ => WORDPRESS_SITE_URL + "prinelor/v1/faq/update/%s";
        #endregion

        #region Tags
        /// <summary>
        /// Tag routes mirror the FAQ routes one for one, with tag as the segment.
        /// </summary>
        public static string CreateTag => WORDPRESS_SITE_URL + "prinelor/v1/tag/create";
        public static string DeleteTag => WORDPRESS_SITE_URL + "prinelor/v1/tag/delete/%s";
        public static string GetTagDetail => WORDPRESS_SITE_URL + "prinelor/v1/tag/get/%s";
        public static string GetTagList => WORDPRESS_SITE_URL + "prinelor/v1/tag/list";
        public static string UpdateTag => WORDPRESS_SITE_URL + "prinelor/v1/tag/update/%s";
        #endregion

        #region Sales Tools
        /// <summary>
        /// Sales tools expose only a list route here, with no create, get, update or delete.
        /// </summary>
        public static string GetSalesToolList => WORDPRESS_SITE_URL + "prinelor/v1/sales-tool/list";
        #endregion

        #region Talking Points
        /// <summary>
        /// The segment is the plural talking-points, matching its category route above, while the
        /// other item types use singular segments.
        /// </summary>
        public static string CreateTalkingPoint => WORDPRESS_SITE_URL + "prinelor/v1/talking-points/create";
        public static string DeleteTalkingPoint => WORDPRESS_SITE_URL + "prinelor/v1/talking-points/delete/%s";
        public static string GetTalkingPointDetail => WORDPRESS_SITE_URL + "prinelor/v1/talking-points/get/%s";
        public static string GetTalkingPointList => WORDPRESS_SITE_URL + "prinelor/v1/talking-points/list";
        public static string UpdateTalkingPoint => WORDPRESS_SITE_URL + "prinelor/v1/talking-points/update/%s";
        #endregion

        #region Testimonials
        public static string CreateTestimonial => WORDPRESS_SITE_URL + "prinelor/v1/testimonial/create";
        public static string DeleteTestimonial => WORDPRESS_SITE_URL + "prinelor/v1/testimonial/delete/%s";
        public static string GetTestimonialDetail => WORDPRESS_SITE_URL + "prinelor/v1/testimonial/get/%s";
        public static string GetTestimonialList => WORDPRESS_SITE_URL + "prinelor/v1/testimonial/list";
        public static string UpdateTestimonial => WORDPRESS_SITE_URL + "prinelor/v1/testimonial/update/%s";
        /// <summary>
        /// Besides presentations, testimonials are the only items with a clone route, and it also
        /// needs the ID placeholder filled in.
        /// </summary>
        public static string CloneTestimonial => WORDPRESS_SITE_URL + "prinelor/v1/testimonial/clone/%s";
        #endregion

        #region Articles
        /// <summary>
        /// Article routes follow the same create, delete, get, list and update pattern as FAQs and
        /// tags.
        /// </summary>
        public static string CreateArticle => WORDPRESS_SITE_URL + "prinelor/v1/article/create";
        public static string DeleteArticle => WORDPRESS_SITE_URL + "prinelor/v1/article/delete/%s";
        public static string GetArticleDetail => WORDPRESS_SITE_URL + "prinelor/v1/article/get/%s";
        public static string GetArticleList => WORDPRESS_SITE_URL + "prinelor/v1/article/list";
        public static string UpdateArticle => WORDPRESS_SITE_URL + "prinelor/v1/article/update/%s";
        #endregion
    }
}
