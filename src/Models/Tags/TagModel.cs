/*
 * Holds a tag name. BuildSampleTag returns a tag with id 0 and only the name set.
 */
namespace Jetty_Mobile.Models.Tags
{
	public class TagModel : BaseModel
	{
		#region Model Properties
		public string name { get; set; }
		#endregion

		public TagModel()
		{
		}

		public static TagModel BuildSampleTag(string name)
		{
			return new TagModel()
								{
									name = name
								};
		}
	}
}
