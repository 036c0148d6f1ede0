/*
 * Holds a contact subscription's name and slug with a selection flag for list row colors. The flag
 * is a plain auto-property, so setting it sends no change notice for the two color getters.
 */
using Microsoft.Maui.Graphics;

using Jetty_Mobile.Helpers.Constants;

namespace Jetty_Mobile.Models.Contacts
{
	public class ContactSubscriptionModel: BaseModel
	{
		#region Model Properties
		public string name { get; set; }

		public string slug { get; set; }
		#endregion
		#region Properties

		[Newtonsoft.Json.JsonIgnore]
		public bool IsSelected { get; set; } = false;

		[Newtonsoft.Json.JsonIgnore]
		public Color ListItemBackgroundColor { get => (this.IsSelected) ? AppColors.AppHighlightBackground : AppColors.AppBackground; }

		[Newtonsoft.Json.JsonIgnore]
		public Color ListItemTextColor { get => (this.IsSelected) ? AppColors.AppText : AppColors.AppText; }

		#endregion

		public ContactSubscriptionModel()
		{
		}
	}
}
