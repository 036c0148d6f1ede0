/*
 * Represents one inquiry as received and derives what lists and detail views show: trimmed title
 * and content, owner and contact fields, formatted dates, status flags, the status icon and text
 * colors. Every flag reads inquiry_status.value in lower case, and the icon and colors are chosen
 * from those flags, so one status string drives them all. Owner and contact are optional and fall
 * back to a blank UserModel or fixed captions.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using Jetty_Mobile.Models.Tags;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Models.Inquiry
{
	public class InquiryModel : BaseModel
	{
		#region Model Properties
		public string status { get; set; }

		public string title { get; set; }

		/// <summary>
		/// The 55 here and the 150 on contentSummary are the length arguments passed to HtmlUtil.
		/// InquiryContents passes 0 and keeps formatting.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string titleSummary { get => HtmlUtil.StripTagsAndFormat(title, 55); }

		public string content { get; set; }

		[Newtonsoft.Json.JsonIgnore]
		public string contentSummary { get => HtmlUtil.StripTagsAndFormat(content, 150); }

		[Newtonsoft.Json.JsonIgnore]
		public string InquiryContents { get => HtmlUtil.StripTagsAndKeepFormat(content, 0); }

		public int author { get; set; }

		public List<int> tags { get; set; }

		public List<TagModel> tagDisplay { get; set; }

		public List<int> categories { get; set; }


		public UserModel owner { get; set; }
		/// <summary>
		/// A null owner is read through a new UserModel, so this yields that type's default id
		/// instead of throwing. OwnerName and the two contact getters below do the same.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public int OwnerID { get => (owner ?? new UserModel()).id; }

		[Newtonsoft.Json.JsonIgnore]
		public string OwnerName { get => (owner ?? new UserModel()).name; }


		public UserModel contact { get; set; }

		[Newtonsoft.Json.JsonIgnore]
		public int ContactID { get => (contact ?? new UserModel()).id; }

		[Newtonsoft.Json.JsonIgnore]
		public string ContactName { get => (contact ?? new UserModel()).name; }

		/// <summary>
		/// A missing contact gives a fixed caption. A present contact returns its organization even
		/// when that value is null.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string ContactOrganization
        {
			get
            {
				if (contact == null)
					return "Unknown Organization";
				else
					return contact.organization;
            }
        }

		[Newtonsoft.Json.JsonIgnore]
		public string ContactPosition
		{
			get
			{
				if (contact == null)
					return "Unknown Position";
				else
					return contact.position;
			}
		}


		public string AuthorName { get; set; }


		public DateTime? inquiry_date_time { get; set; }

		[Newtonsoft.Json.JsonIgnore]
		public string formattedDate { get => DateTimeUtils.FormattedDate(inquiry_date_time, ""); }

		[Newtonsoft.Json.JsonIgnore]
		public string formattedTime { get => DateTimeUtils.FormattedTime(inquiry_date_time, ""); }

		[Newtonsoft.Json.JsonIgnore]
		public string formattedDateTime { get => DateTimeUtils.FormatDateTime(inquiry_date_time); }

		public ValueLabelPair inquiry_status { get; set; }

		/// <summary>
		/// Open, closed and hold need an exact lower-case match, while responded and urgent below
		/// match anywhere in the value. A null inquiry_status makes every flag false.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public bool IsOpenStatus
		{
			get
			{
				var retVal = false;
				if (inquiry_status != null)
					retVal = inquiry_status.value.ToLower().Equals("open");

				return retVal;
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool IsClosedStatus
		{
			get
			{
				var retVal = false;
				if (inquiry_status != null)
					retVal = inquiry_status.value.ToLower().Equals("closed");

				return retVal;
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool IsHoldStatus
		{
			get
			{
				var retVal = false;
				if (inquiry_status != null)
					retVal = inquiry_status.value.ToLower().Equals("hold");

				return retVal;
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool IsResponseSent
		{
			get
			{
				var retVal = false;
				if (inquiry_status != null)
                {
					if (inquiry_status.value.ToLower().Contains("responded"))
						retVal = true;
                }

				return retVal;
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool IsUrgent
		{
			get
			{
				var retVal = false;
				if (inquiry_status != null)
				{
					if (inquiry_status.value.ToLower().Contains("urgent"))
						retVal = true;
				}

				return retVal;
			}
		}

		public ValueLabelPair inquiry_source { get; set; }

		public string other_source { get; set; }

		public List<UserModel> followers { get; set; }

		public List<inquiryActivity> activities { get; set; }

		/// <summary>
		/// Starts as +0:00 and keeps that value unless deserialization supplies another.
		/// </summary>
		public string inquiry_utc_offset { get; set; } = "+0:00";
		#endregion
		#region Properties

		/// <summary>
		/// Checks the flags in a fixed order. A value containing both urgent and responded shows
		/// the urgent icon, and a null or unrecognized status falls through to the open icon.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public ImageSource InquiryIcon
		{
			get
			{
				if (this.IsUrgent)
                    return AppImages.JettyItemUrgent;
				else if (this.IsResponseSent)
					return AppImages.JettyItemResponseSent;
				else if (this.IsHoldStatus)
					return AppImages.JettyItemOnHold;
				else if (this.IsClosedStatus)
					return AppImages.JettyItemClosed;
				else
					return AppImages.JettyItemOpen;
            }
        }

		/// <summary>
		/// Closed inquiries dim the title, contact and content alike. Other statuses keep normal
		/// text and use the link color for the contact.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public Color InquiryTitleColor { get => (this.IsClosedStatus) ? AppColors.AppTextDim : AppColors.AppText; }

		[Newtonsoft.Json.JsonIgnore]
		public Color InquiryContactColor { get => (this.IsClosedStatus) ? AppColors.AppTextDim : AppColors.AppTextLink; }

		[Newtonsoft.Json.JsonIgnore]
		public Color InquiryContentColor { get => (this.IsClosedStatus) ? AppColors.AppTextDim : AppColors.AppText; }

		#endregion

		public InquiryModel()
		{

		}
	}
}
