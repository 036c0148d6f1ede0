/*
 * Represents a talking point as JSON from the site. It holds dates, status, title and content, and
 * the ids of its categories. Computed properties marked JsonIgnore give plain title, content and
 * an excerpt through ItemContent, plus the first category id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.Models.TalkingPoints
{
	public class TalkingPointModel : BaseModel
	{
		#region Model Properties
		/// <summary>
		/// A null id from JSON is stored as 0 in BaseModel.id.
		/// </summary>
		public new int? id { get => base.id; set => base.id = value ?? 0; }

		public DateTime? date { get; set; }

		public DateTime? date_gmt { get; set; }

		public DateTime? modified { get; set; }

		public DateTime? modified_gmt { get; set; }

		public string status { get; set; }

		public ItemContent title { get; set; }

		public ItemContent content { get; set; }

		public List<int> talking_points_category { get; set; }
		#endregion
		#region Properties

		// Filled from the local category table; kept in the JSON so that it survives JsonUtil.Clone (the edit copy).
		public List<CategoryModel> categoryDisplay { get; set; }

		[Newtonsoft.Json.JsonIgnore]
		public string titleText { get => ItemContent.RawValueOrDefault(this.title); }

		[Newtonsoft.Json.JsonIgnore]
		public string contentText { get => ItemContent.RawValueOrDefault(this.content); }

		[Newtonsoft.Json.JsonIgnore]
		public string contentExcerpt { get => ItemContent.RawValueOrDefault(this.content, "", StringUtil.StringCaseConversion.None, 250, true, true); }

		[Newtonsoft.Json.JsonIgnore]
		public int CategoryID { get => this.talking_points_category.FirstOrDefault(); }

		#endregion

		public TalkingPointModel()
		{
			// The constructor starts every reference member non-null, so the text getters and
			// BelongsToCategory can run on a new instance.
			this.title = new ItemContent();
			this.content = new ItemContent();
			this.talking_points_category = new List<int>();
			this.categoryDisplay = new List<CategoryModel>();
		}

		public bool BelongsToCategory(int categoryID)
		{
			return this.talking_points_category.Contains(categoryID);
		}
	}
}
