/*
 * Flattens an InquiryModel into the shape sent when creating or updating an inquiry: nested users
 * become ids, and value and label pairs become their values. ValueLabelPair holds those pairs as
 * InquiryModel receives them for status and source.
 */
using System;
using System.Collections.Generic;

using Jetty_Mobile.Models.Tags;
using Jetty_Mobile.Models.Posts;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.Helpers.Utility;

namespace Jetty_Mobile.Models.Inquiry
{
	// Used for the PUT / POST internal webservice call
	public class InquiryPostModel
	{
		public int? id { get; set; }

		public string status { get; set; }

		public string title { get; set; }

		public string content { get; set; }

		public int author { get; set; }

		public List<int> tags { get; set; }

		public List<int> categories { get; set; }

		public int owner { get; set; }

		public int contact { get; set; }

		public DateTime? inquiry_date_time { get; set; }

		public string inquiry_status { get; set; }

		public string inquiry_source { get; set; }

		public string other_source { get; set; }

		public List<int> followers { get; set; }

		public List<inquiryActivity> activities { get; set; }

		public InquiryPostModel()
		{
		}

		public InquiryPostModel(InquiryModel sourceData)
		{
			// Zero is treated as no id: for example, 0 becomes null while 42 stays 42.
			this.id = (sourceData.id != 0) ? sourceData.id : (int?)null;
			this.status = sourceData.status;
			this.title = sourceData.title;
			this.content = sourceData.content;
			this.author = sourceData.author;
			// Tags, categories and activities are the source's own list objects, so later changes
			// on either side show in both.
			this.tags = sourceData.tags;
			this.categories = sourceData.categories;
			// Owner and contact go through the fallback getters, so a missing user still yields an
			// id rather than an exception.
			this.owner = sourceData.OwnerID;
			this.contact = sourceData.ContactID;
			this.inquiry_date_time = sourceData.inquiry_date_time;
			this.inquiry_status = sourceData.inquiry_status?.value;
			this.inquiry_source = sourceData.inquiry_source?.value;
			this.other_source = sourceData.other_source;
			this.activities = sourceData.activities;

			// A null followers list produces an empty id list, never null.
			this.followers = new List<int>();
			foreach (UserModel model in sourceData.followers ?? new List<UserModel>())
            {
				this.followers.Add(model.id);
            }
		}
	}

	public class ValueLabelPair
	{
		public string value { get; set; }

		public string label { get; set; }

		public ValueLabelPair()
		{
		}

		public ValueLabelPair(string val, string lab)
		{
			this.value = val;
			this.label = lab;
		}
	}
}
