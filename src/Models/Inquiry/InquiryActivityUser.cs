/*
 * Holds a single user name as it appears in inquiry activity data.
 */
namespace Jetty_Mobile.Models.Inquiry
{
	public class InquiryActivityUser
	{
		#region Model Properties
		public string name { get; set; }
		#endregion

		public InquiryActivityUser()
		{
		}
	}
}
