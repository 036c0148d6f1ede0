/*
 * Holds a text code and a message for a bad-request reply.
 */
namespace Jetty_Mobile.Services
{
    public class HttpBadRequestResponse
    {
        public string code { get; set; }
        public string Message { get; set; }
    }
}
