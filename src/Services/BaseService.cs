/*
 * Services get a shared HTTP requester from the app's Autofac container. They re-raise the
 * requester's token-expired event as OnLoginTokenExpired, so whoever subscribes to a service
 * learns when the login token lapses.
 */
using Autofac;

using Jetty_Mobile.Services.HttpRequestor;


namespace Jetty_Mobile.Services
{
    public class BaseService
    {
        public event EventHandler OnLoginTokenExpired;

        #region Constructor

        protected IHttpRequester _httpRequester = new HttpRequester();

        public BaseService()
        {
            _httpRequester = App.Container.Resolve<IHttpRequester>();
            _httpRequester.OnTokenExpired += _HttpRequester_TokenExpired;
        }

        private void _HttpRequester_TokenExpired(object sender, System.EventArgs e)
        {
            // Passes on the requester's own sender and event args unchanged, and does nothing when
            // no handler is attached.
            OnLoginTokenExpired?.Invoke(sender, e);
        }

        #endregion Constructor
    }

    public class HttpBadRequestData
    {
        public int status { get; set; }
        public int term_id { get; set; }
    }
}
