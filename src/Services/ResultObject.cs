/*
 * Wraps an operation's outcome as a success flag, error text and an untyped payload, and turns
 * that payload into a requested type through JSON.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;

using Newtonsoft.Json;

namespace Jetty_Mobile.Services
{
    public  class ResultObject 
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public object Data { get; set; }
        /// <summary>
        /// Depends only on ErrorMessage, so a result can show Success and HasErrors together if
        /// both are set.
        /// </summary>
        public virtual bool HasErrors { get => !string.IsNullOrEmpty(ErrorMessage); }

        public ResultObject() { }

        public ResultObject(object data)
        {
            Success = true;
            ErrorMessage = null;
            Data = data;
        }

        public ResultObject(bool success, string errorMessage, object data = null)
        {
            Success = success;
            ErrorMessage = errorMessage;
            Data = data;
        }

        public T GetData<T>()
        {
            T retVal;

            retVal = default(T);

            try
            {
                if (Data != null)
                {
                    // Data's ToString output is parsed as JSON, so the stored object must print as
                    // JSON text. A null Data yields default(T), and parse failures are logged and
                    // also yield default(T).
                    retVal = JsonConvert.DeserializeObject<T>(Data.ToString());
                }
            }
            catch (Exception ex)
            {
                retVal = default(T);

                // Log exceptions to allow for easier debugging.
                ErrLog.Log(ex);
            }

            return retVal;
        }
    }
}
