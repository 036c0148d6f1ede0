/*
 * Mirrors an error body made of a code, a message and a nested status.
 */
namespace Jetty_Mobile.Models.Errors
{
	public class HttpErrorDataModel
	{
		public int status { get; set; }

		public HttpErrorDataModel()
		{
		}

		public HttpErrorDataModel(int status)
		{
			this.status = status;
		}
	}

	public class HttpErrorModel
	{
		public string code { get; set; }

		public string message { get; set; }

		public HttpErrorDataModel data { get; set; }

		public HttpErrorModel()
		{
		}

		/// <summary>
		/// Builds an error from a message alone, filling code with unknown_error and status with
		/// 400, so it has the same shape as a deserialized error.
		/// </summary>
		public HttpErrorModel(string message)
		{
			this.code = "unknown_error";
			this.message = message;
			this.data = new HttpErrorDataModel(400);
		}
	}
}
