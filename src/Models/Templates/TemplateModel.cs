/*
 * Represents a template item with a parent id, a menu order and a children flag. Title and content
 * come through ItemContent, and JsonIgnore properties give plain title, content and an excerpt.
 */
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.Models.Templates
{
	public class TemplateModel : BaseModel
	{
		#region Model Properties
		/// <summary>
		/// A null JSON id becomes 0 in BaseModel.id.
		/// </summary>
		public new int? id { get => base.id; set => base.id = value ?? 0; }

		public string status { get; set; }

		public int parent { get; set; }

		public int menu_order { get; set; }

		public ItemContent title { get; set; }

		public ItemContent content { get; set; }

		public bool hasChildren { get; set; }
		#endregion
		#region Properties

		[Newtonsoft.Json.JsonIgnore]
		public string titleText { get => ItemContent.RawValueOrDefault(this.title); }

		[Newtonsoft.Json.JsonIgnore]
		public string contentText { get => ItemContent.RawValueOrDefault(this.content); }

		[Newtonsoft.Json.JsonIgnore]
		public string contentExcerpt { get => ItemContent.RawValueOrDefault(this.content, "", StringUtil.StringCaseConversion.None, 250, true, true); }

		#endregion

		public TemplateModel()
		{
			this.title = new ItemContent();
			this.content = new ItemContent();
		}

		/// <summary>
		/// Chains to the default constructor so that title and content exist before parent is set.
		/// </summary>
		public TemplateModel(int? parentId)
			: this()
		{
			// A null parentId is stored as 0.
			this.parent = parentId ?? 0;
		}
	}
}
