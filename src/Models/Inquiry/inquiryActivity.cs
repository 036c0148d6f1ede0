/*
 * Wraps one activity entry with its type and derives the captions, dates, unique key and colors an
 * activity timeline shows. Every getter reads item and most read item.type, so both must be set
 * before these are used. ActivityType feeds ActivityInfo, ActivityUniqueKey and ActivityTitle.
 */
using System;
using System.Globalization;

using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Helpers.Constants;
using AppStrings = Jetty_Mobile.Resources.Localization.AppStrings;

namespace Jetty_Mobile.Models.Inquiry
{
	public class inquiryActivity
	{
		#region Model Properties
		public string type { get; set; }

		public InquiryActivityItem item { get; set; }
		#endregion
		#region Properties

		[Newtonsoft.Json.JsonIgnore]
		public string ActivityContents { get => HtmlUtil.StripTagsAndKeepFormat(item.content, 0); }

		[Newtonsoft.Json.JsonIgnore]
		public string ActivityType
		{ 
			get
			{
				// Lower-cases the type, swaps three API names for phrases, turns underscores and
				// hyphens into spaces, then title-cases the result with the current culture. For
				// example, email-and-close becomes Email And Close, and status_changed with
				// details open becomes Status Changed Open.
				string retVal = item.type.ToLower();

				// Translate 'API' value names with some more display friendly names...
				switch (retVal)
				{
					case "response_from_contact":
						retVal = "response received";
						break;
					case "logged-response":
						retVal = "response sent";
						break;
					case "status_changed":
						retVal = "status changed " + item.details;
						break;
				}

				retVal = retVal.Replace('_', ' ');
				retVal = retVal.Replace('-', ' ');

				// Use TextInfo to get the title case of the string
				TextInfo textInfo = CultureInfo.CurrentCulture.TextInfo;
				return textInfo.ToTitleCase(retVal);
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string ActivityInfo
		{ 
			get
			{
				return $"{ActivityType}{ActivityBy}{item.PersonDisplayName}";
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string ActivityUniqueKey
		{
			get
			{
				// Adds the long-form date to the info text. Two activities of the same type by the
				// same person on the same day therefore produce the same key.
				return $"{ActivityType}{ActivityBy}{item.PersonDisplayName}{FormattedDate}";
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string ActivityBy
		{
			get { return $" {AppStrings.Caption_By} "; }
		}

		[Newtonsoft.Json.JsonIgnore]
		public string ActivityTitle
		{ 
			get
			{
				// Appends the pseudonym only when it differs from the chosen display name. That
				// happens when a user is also present, since PersonDisplayName prefers the user.
				var retVal = $"{this.ActivityType} {AppStrings.Caption_By} {item.PersonDisplayName}";

				if (item.pseudonym != null)
                {
					if (item.pseudonym.name != item.PersonDisplayName)
					{
						retVal += $"{AppStrings.Word_As} {item.pseudonym.name}";
					}
				}

                return retVal;
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string ActivityDateTime { get => Jetty_Mobile.Helpers.Utility.DateTimeUtils.FormatDateTime(item.date); }

		[Newtonsoft.Json.JsonIgnore]
		public string FormattedDate 
		{ 
			get
			{
                return item.date.HasValue ? item.date.Value.ToString("MMMM dd, yyyy") : string.Empty;
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool IsSimpleActivity 
		{ 
			get
			{
				// Only the five listed types are detailed. Every other type, unknown ones
				// included, counts as simple, and IsDetailedActivity is the inverse.
				switch (item.type.ToLower())
				{
					case "email-and-close":
					case "response_from_contact":
					case "comment":
					case "logged-response":
					case "response":
						return false;

					default:
						return true;
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool IsDetailedActivity { get => !this.IsSimpleActivity; }

		[Newtonsoft.Json.JsonIgnore]
		public Microsoft.Maui.Graphics.Color ActivityHeaderBackground 
		{ 
			get
			{
				// Three of the detailed types get the blue header and the matching body color
				// below. Comment and logged-response stay gray like the simple types.
				switch (item.type.ToLower())
				{
					case "email-and-close":
					case "response_from_contact":
					case "response":
						return AppColors.JettyDarkBlue;

					default:
						return AppColors.DarkerGray;
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public Microsoft.Maui.Graphics.Color ActivityBodyBackground
		{ 
			get
			{
				switch (item.type.ToLower())
				{
					case "email-and-close":
					case "response_from_contact":
					case "response":
						return AppColors.JettyBlue;

					default:
						return AppColors.Gray;
				}
			}
		}

		#endregion

		public inquiryActivity()
		{
		}

		public inquiryActivity(string inquiryType, InquiryActivityItem item)
		{
			this.type = inquiryType;
			this.item = item;
		}
	}
}
