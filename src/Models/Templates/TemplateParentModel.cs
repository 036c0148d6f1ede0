/*
 * Holds a template's title, sort index and display depth, and builds an indented, bulleted title.
 */
using System;
using System.Linq;

using Jetty_Mobile.Helpers.Utility;

namespace Jetty_Mobile.Models.Templates
{
	public class TemplateParentModel : BaseModel
	{
		#region Properties
		public string Title { get; set; }

		public int SortIndex { get; set; }

		public int DisplayDepth { get; set; }

		public string TitleDisplay
		{
			get
			{
				string tabWidth = "    ";
				string bullet = StringUtil.BulletForLevel(this.DisplayDepth);
				string titlePadded = this.Title.ValueOrDefault("n/a");

				// Depth 3 gives two four-space tabs, the bullet and the title. Depths 0 and 1 give
				// no indent.
				return $"{string.Concat(Enumerable.Repeat(tabWidth, Math.Max(0, this.DisplayDepth - 1)))}{bullet} {titlePadded}";
			}
		}
		#endregion

		public TemplateParentModel()
		{
		}
	}
}
