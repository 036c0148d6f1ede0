/*
 * Holds one activity entry of an inquiry as deserialized, with the people involved and its dates,
 * and derives display strings from them. Relative time comes from the GMT date. The person's name
 * is chosen from three optional user objects.
 */
using System;
using Jetty_Mobile.Models.Posts;

using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Extensions;

namespace Jetty_Mobile.Models.Inquiry
{
	public class InquiryActivityItem
	{
		#region Model Properties
		public string item_type { get; set; }

		public string item_subtype { get; set; }

		public int item_id { get; set; }

		public int post_id { get; set; }

		public int id { get; set; }

		public string type { get; set; }

		public string name { get; set; }

		/// <summary>
		/// Empty when date_gmt is null; otherwise the GMT value goes through the AsTimeAgo
		/// extension.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string TimeAgo 
		{ 
			get
			{
				string retVal = string.Empty;

				if (this.date_gmt.HasValue)
					retVal = this.date_gmt.Value.AsTimeAgo();

				return retVal;
			}
		}

		/// <summary>
		/// Uses name when it is non-empty and falls back to type, which may itself be null.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string DisplayType
		{ 
			get
			{
				return (string.IsNullOrEmpty(this.name)) ? this.type : this.name;
			}
		}

		public int author_id { get; set; }
		public int pseudonym_id { get; set; }
		public int user_id { get; set; }

		/// <summary>
		/// Prefers user, then pseudonym, then author. Returns an empty string when all three are
		/// null or when reading them raises any exception.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string PersonDisplayName
		{ 
			get
			{
				string retVal = string.Empty;

				try
				{
					if (this.user != null)
                    {
						retVal = this.user.name;
					}
					else if (this.pseudonym != null)
					{ 
						retVal = this.pseudonym.name;
					}
					else if (this.author != null)
					{
						retVal = this.author.name;
					}

				}
				catch (Exception)
                {
					retVal = string.Empty;
                }

                return retVal;
			}
		}

		public string content { get; set; }

		public DateTime? date { get; set; }

		public DateTime? date_gmt { get; set; }

		public string details { get; set; }

		public InquiryActivityUser author { get; set; }

		public InquiryActivityUser pseudonym { get; set; }

		public InquiryActivityUser user { get; set; }

		#endregion
		#region Properties

		#endregion

		public InquiryActivityItem()
		{
		}
	}
}
