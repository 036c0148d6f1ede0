namespace Jetty_Mobile.Models
{
	/// <summary>
	/// id defaults to 0 until it is set.
	/// </summary>
	public class BaseModel : PropertyChangedModel
	{
		#region Model Properties

		// The one id store: models whose JSON id may be null re-declare it as
		// "new int? id { get => base.id; set => base.id = value ?? 0; }".
		public int id { get; set; }

		#endregion

		public BaseModel()
		{
		}
	}
}
