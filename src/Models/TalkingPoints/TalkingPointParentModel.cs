/*
 * Holds an id and a title, with no other behaviour.
 */
namespace Jetty_Mobile.Models.TalkingPoints
{
	public class TalkingPointParentModel : BaseModel
	{
		#region Properties
		public string Title { get; set; }
		#endregion

		public TalkingPointParentModel()
		{
		}
	}
}
