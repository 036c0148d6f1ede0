/*
 * Represents a user or contact. JSON fields cover names, contact details, capabilities, tags,
 * subscriptions and groups. JsonIgnore properties derive display values from these fields: full
 * name, phone with an SMS fallback, a joined taxonomy line and fixed header and body colours.
 * HasTags, HasSubscriptions and HasGroups test a contact against filter lists by id, and
 * BuildSampleUser makes a placeholder user from two names.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Graphics;

using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Models.Contacts;

namespace Jetty_Mobile.Models.Users
{
	public class UserModel : BaseModel
	{
		#region Model Properties
		public string name { get; set; }

		public string username { get; set; }

		public string first_name { get; set; }

		public string last_name { get; set; }

		public string email { get; set; }

		public string slug { get; set; }

		public Dictionary<string, bool> extra_capabilities { get; set; }

		public string phone { get; set; }

		public string sms { get; set; }

		public string organization { get; set; }

		public string position { get; set; }

		public List<ContactTagModel> user_tags { get; set; }

		public List<ContactSubscriptionModel> subscriptions { get; set; }

		public List<ContactGroupModel> groups { get; set; }
		#endregion
		#region Properties

		[Newtonsoft.Json.JsonIgnore]
		public string FullName { get => $"{this.first_name} {this.last_name}".Trim(); }

		[Newtonsoft.Json.JsonIgnore]
		public bool IsPinned { get; set; } = false;

		[Newtonsoft.Json.JsonIgnore]
		public string ContactEmail { get => this.email ?? string.Empty; }

		/// <summary>
		/// An empty phone falls back to sms, e.g. phone "" and sms "555" give "555". A null sms
		/// gives "".
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string ContactPhone { get => string.IsNullOrEmpty(this.phone) ? (this.sms ?? string.Empty) : this.phone; }

		[Newtonsoft.Json.JsonIgnore]
		public bool HasContactPhone { get => !string.IsNullOrEmpty(this.ContactPhone); }

		[Newtonsoft.Json.JsonIgnore]
		public string Taxonomy
		{
			get
			{
				// Names are taken from tags, then subscriptions, then groups. Null lists count as
				// empty and blank names are skipped. Example: tags [A] and groups [B] give "A, B".
				var names = (this.user_tags ?? new List<ContactTagModel>()).Select(t => t.name)
								.Concat((this.subscriptions ?? new List<ContactSubscriptionModel>()).Select(s => s.name))
								.Concat((this.groups ?? new List<ContactGroupModel>()).Select(g => g.name))
								.Where(n => !string.IsNullOrEmpty(n));

				return string.Join(", ", names);
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool HasTaxonomy { get => !string.IsNullOrEmpty(this.Taxonomy); }

		[Newtonsoft.Json.JsonIgnore]
		public Color ContactHeaderBackground { get => AppColors.JettyDarkBlue; }

		[Newtonsoft.Json.JsonIgnore]
		public Color ContactBodyBackground { get => AppColors.JettyBlue; }

		#endregion

		public UserModel()
		{
			this.extra_capabilities = new Dictionary<string, bool>();
		}

		// A contact matches a filter list when it carries any of the listed items.
		public bool HasTags(IEnumerable<ContactTagModel> tags)
		{
			// Returns false when the contact has no tag list or the filter is empty. Otherwise it
			// returns true if any id is shared.
			return this.user_tags != null && tags.Any(t => this.user_tags.Any(u => u.id == t.id));
		}

		public bool HasSubscriptions(IEnumerable<ContactSubscriptionModel> subscriptions)
		{
			return this.subscriptions != null && subscriptions.Any(s => this.subscriptions.Any(u => u.id == s.id));
		}

		public bool HasGroups(IEnumerable<ContactGroupModel> groups)
		{
			return this.groups != null && groups.Any(g => this.groups.Any(u => u.id == g.id));
		}

		public static UserModel BuildSampleUser(string firstName, string lastName)
		{
			// The username is the two names joined and lower-cased, e.g. "Ann", "Lee" gives
			// "annlee".
			return new UserModel()
								{
									first_name = firstName,
									last_name = lastName,
									name = $"{firstName} {lastName}",
									username = $"{firstName}{lastName}".ToLower()
								};
		}
	}
}
