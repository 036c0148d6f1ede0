/*
 * Pairs one header key with its value for an HTTP post.
 */
namespace Jetty_Mobile.Services
{
    public class HttpPostHeader
    {
        public string HeaderKey { get; set; }
        public string HeaderValue { get; set; }
    }
}
