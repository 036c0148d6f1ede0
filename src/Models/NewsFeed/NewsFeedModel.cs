/*
 * Models one news-feed item as the API returns it and turns its fields into what the feed views
 * show. Most getters wrap the raw fields with fallbacks, case conversion and screen-based sizes.
 * displayHtml builds a self-contained HTML snippet: for Twitter items it embeds the tweet, and for
 * every other media type it fills a shared template. The media type drives the colors, the icon
 * and the HTML branch, and it is compared in lower case. BuildSampleNewsfeed produces a filled-in
 * item with every metadata object present.
 */
using System.Net;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.ViewModels;

namespace Jetty_Mobile.Models.NewsFeed;

/// <summary>
/// API Class.  mostly getters for display methods, especially displayHtml
/// </summary>
public class NewsFeedModel
{
    public string? externalId
    {
        get;
        set;
    }

    public string? title
    {
        get;
        set;
    }
    public string? description
    {
        get;
        set;
    }
    public string? sourceName
    {
        get;
        set;
    }
    public string? sourceUrl
    {
        get;
        set;
    }
    public string? author
    {
        get;
        set;
    }
    public string? mediaUrl
    {
        get;
        set;
    }
    public string? url
    {
        get;
        set;
    }
    public int searchProfileId
    {
        get;
        set;
    }
    public string? queryString
    {
        get;
        set;
    }
    public string? languageCode
    {
        get;
        set;
    }
    public string? mediaType
    {
        get;
        set;
    }
    public DateTime published
    {
        get;
        set;
    }
    public bool exposeExtraData
    {
        get;
        set;
    }
    public DateTime entered
    {
        get;
        set;
    }
    public string? sentiment
    {
        get;
        set;
    }

    public CommonMetaData? commonMetadata
    {
        get;
        set;
    }
    public CommonMetaData? articleMetadata
    {
        get;
        set;
    }
    public CommonMetaData? blogMetadata
    {
        get;
        set;
    }
    public CommonMetaData? facebookMetadata
    {
        get;
        set;
    }
    public CommonMetaData? forumMetadata
    {
        get;
        set;
    }
    public CommonMetaData? instagramMetadata
    {
        get;
        set;
    }
    public TwitterMetaData? twitterMetadata
    {
        get;
        set;
    }
    public CommonMetaData? youtubeMetadata
    {
        get;
        set;
    }
    public RSSMetaData? rssMetadata
    {
        get;
        set;
    }
    public CommonMetaData? printMetadata
    {
        get;
        set;
    }
    public CommonMetaData? tikTokMetadata
    {
        get;
        set;
    }
    public CommonMetaData? linkedInMetadata
    {
        get;
        set;
    }
    public CommonLocationData? commonLocationData
    {
        get;
        set;
    }

    public string displayHtml
    {
        get 
        {
            string output = string.Empty;
            try
            {
                // The switch keys are lower case, so the media type is lower-cased first. A
                // missing type becomes empty and falls to the default branch.
                switch (mediaType.ValueOrDefault(string.Empty, StringUtil.StringCaseConversion.ToLowerCase))
                {
                    case "twitter":
                        // The tweet id first fills the embed script, and then the script and the
                        // id fill the island template. A null twitterMetadata throws here and ends
                        // up in the catch below.
                        string scriptContent = string.Format(ExternalNewsFeed.TwitterEmbedUrl, twitterMetadata.tweetId);
                        output = string.Format(ExternalNewsFeed.TwitterIslandHtml, scriptContent, twitterMetadata.tweetId);
                        break;

                    default:
                        // TikTok items never show an image, even when they have a media URL.
                        bool isTikTok = "tiktok".Equals(mediaType?.ToLower());
                        // Placeholders are filled with Replace rather than string.Format, so any
                        // other braces in the template stay as they are. Text values are
                        // HTML-encoded, and the date uses DateTime.ToString with the current
                        // culture. {8} becomes "True" only when an image div was inserted.
                        output = ExternalNewsFeed.SocialMediaIslandHtml
                            .Replace("{0}", string.IsNullOrEmpty(mediaUrl) || isTikTok
                                ? ExternalNewsFeed.NoImage 
                                : string.Format(ExternalNewsFeed.MediaImageDiv, WebUtility.HtmlEncode(mediaUrl)))
                            .Replace("{1}", WebUtility.HtmlEncode(author))
                            .Replace("{2}", published.ToString())
                            .Replace("{3}", WebUtility.HtmlEncode(url))
                            .Replace("{4}", string.IsNullOrEmpty(title) ? string.Empty : WebUtility.HtmlEncode(title))
                            .Replace("{5}", WebUtility.HtmlEncode(description))
                            .Replace("{6}", WebUtility.HtmlEncode(sentiment))
                            .Replace("{7}", WebUtility.HtmlEncode(mediaType))
                            .Replace("{8}", (!string.IsNullOrEmpty(mediaUrl) && !isTikTok).ToString());
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a small error page showing its message, so the getter
                // itself does not throw.
                output = $@"<html><div style='width: 100%; height: 100%;'>An Error Occurred<br/>{ex.Message}</div></html>";
            }

            return output;
        }
    }

    public string FeedMediaURL
    {
        // Keeps mediaUrl only when StringUtil.Contains matches it against the listed image
        // extensions. Otherwise it returns an empty string, which makes HasMedia false.
        get => StringUtil.Contains(mediaUrl, ".png,.jpg,.jpeg,.gif") ? mediaUrl : "";
    }
    public bool HasMedia
    {
        get => string.IsNullOrEmpty(FeedMediaURL) ? false : true;
    }
    public double FeedMediaWidth
    {
        get => AppDimensions.ScreenWidth - 25;
    }
    public double FeedMediaHeight
    {
        // Keeps a 1.6 width-to-height ratio: a 400-wide screen gives a width of 375 and a height
        // of 234.375.
        get => FeedMediaWidth / 1.6;
    }

    public string FeedTitle
    {
        get
        {
            // When there is no title, the caption falls back to the media type in title case, or
            // to "Unknown" when the type is missing.
            var unknown = mediaType.ValueOrDefault("Unknown", StringUtil.StringCaseConversion.ToTitleCase, 80, true);
            return title.ValueOrDefault(unknown);
        }
    }
    public string FeedDescription
    {
        get => description.ValueOrDefault("No Description", StringUtil.StringCaseConversion.None, 255, true);
    }
    public string FeedInfo
    {
        get
        {
            string author = this.author.ValueOrDefault("Unknown");
            return $"By {author}";
        }
    }
    public string FeedDateTime
    {
        get => published.FormatDateTime();
    }
    public string TimeAgo
    {
        get => published.FormatDateTimeAsTimeElapsed();
    }

    public Color FeedHeaderBackground
    {
        // Only "articles" items get the blue header and body colors; every other type, including a
        // missing one, gets gray.
        get => mediaType.ValueOrDefault(string.Empty, StringUtil.StringCaseConversion.ToLowerCase) switch
        {
            "articles" => AppColors.JettyDarkBlue,
            _ => AppColors.DarkerGray
        };
    }
    public Color FeedBodyBackground
    {
        get => mediaType.ValueOrDefault(string.Empty, StringUtil.StringCaseConversion.ToLowerCase) switch
        {
            "articles" => AppColors.JettyBlue,
            _ => AppColors.Gray
        };
    }
    public ImageSource FeedPublishedIcon
    {
        // Compares the media type with "publish", so only that value picks the news icon; all
        // others show the draft icon.
        get => mediaType.ValueOrDefault(string.Empty, StringUtil.StringCaseConversion.ToLowerCase) switch
        {
            "publish" => AppImages.JettyPostNewsIconWhite,
            _ => AppImages.JettyPostDraftIconWhite,
        };
    }
    public string FeedCategoriesAndTags
    {
        get
        {
            // Joins the media type and the sentiment with a comma, and each one has its own
            // fallback text.
            string media = mediaType.ValueOrDefault("Unknown", StringUtil.StringCaseConversion.ToTitleCase);
            string sent = sentiment.ValueOrDefault("Netural", StringUtil.StringCaseConversion.ToTitleCase);
            return $"{media}, {sent}";
        }
    }
    public ImageSource TagsIcon
    {
        get => AppImages.JettyPostTagsIcon;
    }

    /// <summary>
    /// Fills every metadata slot and the location with sample objects, so getters that read them
    /// find values. The mediaType "Feed" takes the default HTML branch, and mediaUrl is left null,
    /// so no image is shown.
    /// </summary>
    public static NewsFeedModel BuildSampleNewsfeed(string title, string description)
    {
        return new NewsFeedModel
        {
            externalId = "0",
            title = title,
            description = description,
            sourceName = "Feed",
            sourceUrl = "https://www.google.com",
            author = "John Doe",
            url = "https://www.google.com",
            queryString = "",
            languageCode = "EN",
            mediaType = "Feed",
            published = DateTime.Now,
            exposeExtraData = false,
            entered = DateTime.Now,
            sentiment = "neutral",

            commonMetadata = CommonMetaData.BuildSampleMetaData(),
            articleMetadata = CommonMetaData.BuildSampleMetaData(),
            blogMetadata = CommonMetaData.BuildSampleMetaData(),
            facebookMetadata = CommonMetaData.BuildSampleMetaData(),
            forumMetadata = CommonMetaData.BuildSampleMetaData(),
            instagramMetadata = CommonMetaData.BuildSampleMetaData(),
            twitterMetadata = TwitterMetaData.BuildSampleMetaData(),
            youtubeMetadata = CommonMetaData.BuildSampleMetaData(),
            rssMetadata = RSSMetaData.BuildSampleMetaData(),
            printMetadata = CommonMetaData.BuildSampleMetaData(),
            tikTokMetadata = CommonMetaData.BuildSampleMetaData(),
            linkedInMetadata = CommonMetaData.BuildSampleMetaData(),
            commonLocationData = CommonLocationData.BuildSampleLocation(),
        };
    }
}
