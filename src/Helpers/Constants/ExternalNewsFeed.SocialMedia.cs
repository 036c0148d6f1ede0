/*
 * Supplies the HTML template for one social-media or news item and the fragment used when the item
 * has no image. Numbered placeholders are filled in elsewhere. {0} receives either an image div or
 * NoImage.
 */
namespace Jetty_Mobile.Helpers.Constants
{
    public partial class ExternalNewsFeed
    {
        #region Social Media / News
        // Placeholders (replaced by NewsFeedModel.displayHtml): {0} image div or NoImage, {1} author, {2} published,
        // {3} url, {4} title, {5} description, {6} sentiment, {7} media type, {8} True/False the item has an image
        public static string SocialMediaIslandHtml
        {
            get
            {
                // Placeholder {7}, the media type, appears twice: once as a data attribute and
                // once in the visible info line, next to sentiment {6}.
                return "<html><head><meta name='viewport' content='width=device-width, initial-scale=1'><style>"
                     + "body { margin: 0; font-family: sans-serif; font-size: 14px; } "
                     + ".image-div { width: 100%; height: 180px; background-size: cover; background-position: center; } "
                     + ".no-image { width: 100%; height: 40px; line-height: 40px; text-align: center; color: #888888; background-color: #EEEEEE; } "
                     + ".feed-body { padding: 8px; } .feed-info { color: #666666; font-size: 12px; } .feed-title { font-weight: bold; margin: 4px 0; }"
                     + "</style></head><body><div style='width: 100%; height: 100%;' data-media-type='{7}' data-has-image='{8}'>"
                     + "{0}"
                     + "<div class='feed-body'>"
                     + "<div class='feed-info'>{1} - {2}</div>"
                     + "<div class='feed-title'><a href='{3}'>{4}</a></div>"
                     + "<div class='feed-description'>{5}</div>"
                     + "<div class='feed-info'>{7}, {6}</div>"
                     + "</div></div></body></html>";
            }
        }

        public static string NoImage
        {
            get
            {
                // Styled by the .no-image rule of SocialMediaIslandHtml, so it only renders as
                // intended inside that template.
                return "<div class='no-image'>No Image</div>";
            }
        }
        #endregion
    }
}
