/*
 * Static properties that return fixed HTML and URL templates for news media and embedded X posts.
 * Each template has numbered placeholders that a caller fills with string.Format: an image URL, an
 * iframe source and tweet id, or a tweet id. Every getter returns the same literal each time it is
 * read.
 */
using Autofac;
using Autofac.Core;
using CommunityToolkit.Maui.Markup;

namespace Jetty_Mobile.Helpers.Constants
{
    public partial class ExternalNewsFeed
    {
        #region News
        public static string MediaImageDiv
        {
            get
            {
                // {0} is the image URL. It is wrapped in &quot; entities because the style
                // attribute is already single-quoted, so a plain quote there would end the
                // attribute early.
                return "<div class='image-div' style='background-image: url(&quot;{0}&quot;);'></div>";
            }
        }

        #endregion
        #region Twitter/X
        public static string TwitterIslandHtml
        {
            get
            {
                // {0} becomes the iframe src and {1} the tweet id written to data-tweet-id. The
                // outer div and the iframe are both sized to 100%, so the post fills whatever view
                // hosts this HTML.
                return "<html><div style='width: 100%; height: 100%;'><iframe id='twitter-widget-11' scrolling='no' frameborder='0' allowtransparency='true' allowfullscreen='true' class='' style='position: static; visibility: visible; width: 100%; height: 100%; display: block; flex-grow: 1;' title='X Post' src='{0}' data-tweet-id='{1}'></iframe></div></html>";
            }
        }
        //Twitter X Social Embed via URL
        public static string TwitterEmbedUrl
        {
            get
            {
                // The only placeholder is {0}, the tweet id in the id query parameter; every other
                // query value is fixed. Because the string is used as a format template, any
                // literal brace added to it would need doubling.
                return "https://platform.twitter.com/embed/Tweet.html?dnt=false&embedId=twitter-widget-3&features=eyJ0ZndfdGltZWxpbmVfbGlzdCI6eyJidWNrZXQiOltdLCJ2ZXJzaW9uIjpudWxsfSwidGZ3X2ZvbGxvd2VyX2NvdW50X3N1bnNldCI6eyJidWNrZXQiOnRydWUsInZlcnNpb24iOm51bGx9LCJ0ZndfdHdlZXRfZWRpdF9iYWNrZW5kIjp7ImJ1Y2tldCI6Im9uIiwidmVyc2lvbiI6bnVsbH0sInRmd19yZWZzcmNfc2Vzc2lvbiI6eyJidWNrZXQiOiJvbiIsInZlcnNpb24iOm51bGx9LCJ0ZndfZm9zbnJfc29mdF9pbnRlcnZlbnRpb25zX2VuYWJsZWQiOnsiYnVja2V0Ijoib24iLCJ2ZXJzaW9uIjpudWxsfSwidGZ3X21peGVkX21lZGlhXzE1ODk3Ijp7ImJ1Y2tldCI6InRyZWF0bWVudCIsInZlcnNpb24iOm51bGx9LCJ0ZndfZXhwZXJpbWVudHNfY29va2llX2V4cGlyYXRpb24iOnsiYnVja2V0IjoxMjA5NjAwLCJ2ZXJzaW9uIjpudWxsfSwidGZ3X3Nob3dfYmlyZHdhdGNoX3Bpdm90c19lbmFibGVkIjp7ImJ1Y2tldCI6Im9uIiwidmVyc2lvbiI6bnVsbH0sInRmd19kdXBsaWNhdGVfc2NyaWJlc190b19zZXR0aW5ncyI6eyJidWNrZXQiOiJvbiIsInZlcnNpb24iOm51bGx9LCJ0ZndfdXNlX3Byb2ZpbGVfaW1hZ2Vfc2hhcGVfZW5hYmxlZCI6eyJidWNrZXQiOiJvbiIsInZlcnNpb24iOm51bGx9LCJ0ZndfdmlkZW9faGxzX2R5bmFtaWNfbWFuaWZlc3RzXzE1MDgyIjp7ImJ1Y2tldCI6InRydWVfYml0cmF0ZSIsInZlcnNpb24iOm51bGx9LCJ0ZndfbGVnYWN5X3RpbWVsaW5lX3N1bnNldCI6eyJidWNrZXQiOnRydWUsInZlcnNpb24iOm51bGx9LCJ0ZndfdHdlZXRfZWRpdF9mcm9udGVuZCI6eyJidWNrZXQiOiJvbiIsInZlcnNpb24iOm51bGx9fQ%3D%3D&frame=false&hideCard=false&hideThread=true&id={0}&lang=en&origin=https%3A%2F%2Fnewsroom-portal.example%2Fdashboard%2Fadmin.php%3Fpage%3Dnews-feed&sessionId=SESSION_ID_PLACEHOLDER&theme=light&widgetsVersion=2615f7e52b7e0%3A1702314776716&width=auto";
            }
        }
        #endregion

    }
}
