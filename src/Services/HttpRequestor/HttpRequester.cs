/*
 * Sends JSON requests over HttpClient with an Authorization header built from a stored access
 * token, and keeps HttpUtil's last-error state in step with each response. Every send goes through
 * InitClientAndRequest, which builds a new HttpClient and HttpRequestMessage into the _client and
 * _request fields, so those fields hold the latest call's objects. GetAsync retries a cancelled or
 * timed-out send and reports 401 or 403 through OnTokenExpired. The higher-level POST helpers sit
 * on PostAsync or PostAsyncWithCustomHeaders and decode bodies with Newtonsoft.Json, some by
 * unwrapping a ResultObject's Data through DeserializeResponseAsync. Failures are logged through
 * ErrLog and come back as null or default rather than as exceptions.
 */
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Helpers.Utility;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;

namespace Jetty_Mobile.Services.HttpRequestor
{
    public class HttpRequester : IHttpRequester
    {
        /// <summary>
        /// Replaced by InitClientAndRequest on every call, and the send that follows reads this
        /// field, so it only describes the call that just set it.
        /// </summary>
        private HttpClient _client;
        private HttpRequestMessage _request;
        /// <summary>
        /// Raised by TokenExpired when a GET gets 401 or 403, after the stored token has been
        /// cleared.
        /// </summary>
        public event EventHandler OnTokenExpired;

        /// <summary>
        /// Set by either constructor or SetToken and emptied by TokenExpired. The parameterless
        /// constructor copies AppSettings.AccessToken once, so a later change there reaches this
        /// instance only through SetToken.
        /// </summary>
        string _accessToken = string.Empty;
        public HttpRequester()
        {
            _accessToken = AppSettings.AccessToken;
        }

        public HttpRequester(string accessToken)
        {
            _accessToken = accessToken;
        }

        private void TokenExpired()
        {
            // Clearing the token first means handlers already see the empty value and can install
            // a fresh one with SetToken before the next request.
            _accessToken = string.Empty;
            OnTokenExpired?.Invoke(this, new EventArgs());
        }

        public void SetToken(string accessToken)
        {
            _accessToken = accessToken;
        }

        private void InitClientAndRequest(HttpMethod method, string url, object data = null, List<HttpPostHeader> headerList = null)
        {
            _client = new HttpClient();
            // The Accept header goes on the new client and everything else on the new request, so
            // no header or body from an earlier call carries over.
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            _request = new HttpRequestMessage(method, url);
            AddRequestHeaders(headerList);

            // Without data the request has no body. Data that is already an HttpContent is
            // attached as it is, and any other object is sent as its JSON serialization in UTF-8
            // with content type application/json.
            if (data != null)
            {
                var dataStr = JsonConvert.SerializeObject(data);

                _request.Content = data as HttpContent ?? new StringContent(dataStr, System.Text.Encoding.UTF8, "application/json");
            }
        }

        private void AddRequestHeaders(List<HttpPostHeader> headerList = null)
        {
            string tokenString;
            // AppSettings.IsJWT picks the scheme: true sends Bearer plus the token, anything else
            // sends Basic plus the token, with the token added exactly as stored in both cases.
            if (AppSettings.IsJWT == true)
            {
                tokenString = "Bearer " + _accessToken;    // Send a JWT based token
            }
            else
            {
                tokenString = "Basic " + _accessToken;
            }

            _request.Headers.Add("Authorization", tokenString);

            if (headerList != null)
            {
                // add custom headers
                foreach (var hdr in headerList)
                {
                    // Custom headers are added after Authorization; a content header name such as
                    // Content-Type is rejected by HttpRequestHeaders.Add, and that exception
                    // reaches the calling method's catch.
                    _request.Headers.Add(hdr.HeaderKey, hdr.HeaderValue);
                }
            }
        }

        public async Task<HttpResponseMessage> DeleteAsync(string url, object data = null)
        {
            // The response is returned for any status code; null comes back only when building or
            // sending the request throws.
            HttpResponseMessage response = null;

            try
            {
                InitClientAndRequest(HttpMethod.Delete, url, data, null);
                response = await _client.SendAsync(_request);

                // set this http util exceptions stuff
                if (HttpUtil.WasOperationSuccessful(response) == true)
                {
                    HttpUtil.ClearLastError();
                }
                else
                {
                    await HttpUtil.SetLastResponseErrorMessage(response);
                }
            }
            catch (Exception e)
            {
                response = null;
                ErrLog.Log(e);
            }

            return response;
        }

        public async Task<T> GetAsync<T>(string url)
        {
            // attempts counts sends so that a cancelled send can be retried. Timeouts on the first
            // and second attempts loop back with a new client and request, and a third ends the
            // loop with default(T).
            int attempts = 0;
            bool finished = false;
            T retVal = default(T);

            while (!finished)
            {
                try
                {
                    attempts++;
                    InitClientAndRequest(HttpMethod.Get, url);
                    var response = await _client.SendAsync(_request);

                    // set this http util exceptions stuff
                    if (HttpUtil.WasOperationSuccessful(response) == true)
                    {
                        HttpUtil.ClearLastError();
                    }
                    else
                    {
                        await HttpUtil.SetLastResponseErrorMessage(response);
                    }

                    // Only a success status is read: the body is copied into a memory stream,
                    // rewound and read as text before being deserialized into T.
                    if (response.IsSuccessStatusCode)
                    {
                        var ms = new MemoryStream();
                        await response.Content.CopyToAsync(ms);

                        ms.Seek(0, SeekOrigin.Begin);
                        StreamReader sr = new StreamReader(ms);
                        var content = await sr.ReadToEndAsync();

                        if (typeof(T) == typeof(ResultObject))
                        {
                            retVal = JsonConvert.DeserializeObject<T>(content);
                        }
                        else
                        {
                            // Treat this value as just a raw JSON string
                            retVal = JsonConvert.DeserializeObject<T>(content);
                        }
                    }
                    else
                    {
                        // Other failing statuses return default(T) without a retry; 401 and 403
                        // also clear the token and raise OnTokenExpired.
                        if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            TokenExpired();
                        }
                    }

                    // Reached for every response, successful or not, so only an exception can
                    // cause another attempt.
                    finished = true;
                }
                catch (TaskCanceledException tcex)
                {
                    // The loop stops on the third attempt or when the exception's cancellation
                    // token reports a requested cancel; otherwise the while loop sends again.
                    if (attempts == 3 || tcex.CancellationToken.IsCancellationRequested == true)
                    {
                        finished = true;
                    }
                }
                catch (Exception e)
                {
                    // Any other exception, including a JSON body that does not fit T, ends the
                    // loop at once with default(T).
                    retVal = default(T);
                    finished = true;
                    ErrLog.Log(e);
                }
            }

            return retVal;
        }

        public async Task<HttpResponseMessage> PostAsync(string url, object data = null)
        {
            // Same contract as DeleteAsync: any status returns the response, and an exception
            // returns null after logging.
            HttpResponseMessage response = null;

            try
            {
                InitClientAndRequest(HttpMethod.Post, url, data);
                response = await _client.SendAsync(_request);

                // set this http util exceptions stuff
                if (HttpUtil.WasOperationSuccessful(response) == true)
                {
                    HttpUtil.ClearLastError();
                }
                else
                {
                    await HttpUtil.SetLastResponseErrorMessage(response);
                }
            }
            catch (Exception e)
            {
                response = null;
                ErrLog.Log(e);
            }

            return response;
        }

        public async Task<HttpResponseMessage> PostAsyncWithCustomHeaders(string url, object data, List<HttpPostHeader> headerList)
        {
            // As PostAsync, with headerList added to the request after Authorization.
            HttpResponseMessage response = null;

            try
            {
                InitClientAndRequest(HttpMethod.Post, url, data, headerList);
                response = await _client.SendAsync(_request);

                // set this http util exceptions stuff
                if (HttpUtil.WasOperationSuccessful(response) == true)
                {
                    HttpUtil.ClearLastError();
                }
                else
                {
                    await HttpUtil.SetLastResponseErrorMessage(response);
                }
            }
            catch (Exception e)
            {
                response = null;
                ErrLog.Log(e);
            }

            return response;
        }

        public async Task<T> PostAsyncWithCustomResult<T>(string url, object data = null)
        {
            T retVal = default(T);

            try
            {
                // PostAsync returns null when sending throws; reading Content from null then
                // throws, so the catch returns default(T).
                var response = await PostAsync(url, data);
                var content = await response.Content.ReadAsStringAsync();

                // set this http util exceptions stuff
                if (HttpUtil.WasOperationSuccessful(response) == true)
                {
                    HttpUtil.ClearLastError();
                }
                else
                {
                    await HttpUtil.SetLastResponseErrorMessage(response);
                }

                // Unwraps ResultObject.Data when present and returns default(T) for non-success
                // statuses.
                retVal = await DeserializeResponseAsync<T>(response, content);
            }
            catch (Exception e)
            {
                retVal = default(T);
                ErrLog.Log(e);
            }

            return retVal;
        }

        public async Task<T> PostAsyncWithCustomContentResult<T>(string url, object data = null, HttpPostHeader customHeader = null)
        {
            T retVal = default(T);

            try
            {
                List<HttpPostHeader> customHdrList = new List<HttpPostHeader>();

                // A null header means no custom headers at all, rather than a list holding null.
                if (customHeader == null)
                    customHdrList = null;
                else
                    customHdrList.Add(customHeader);

                var response = await PostAsyncWithCustomHeaders(url, data, customHdrList);
                // PostAsyncWithCustomHeaders returns null only after an exception, so the message
                // names the URL that failed and default(T) is returned.
                if (response == null)
                {
                    HttpUtil.LastResponseErrorMessage = "Call to API Failed: " + url;
                    return retVal;
                }

                // set this http util exceptions stuff
                if (HttpUtil.WasOperationSuccessful(response) == true)
                {
                    HttpUtil.ClearLastError();
                }
                else
                {
                    await HttpUtil.SetLastResponseErrorMessage(response);
                }

                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();

                    // HttpUtil.WasJsonConversionSuccessful gates the deserialization, so text it
                    // rejects yields default(T) instead of a thrown error.
                    if (HttpUtil.WasJsonConversionSuccessful(content) == true)
                    {
                        retVal = await Task.Run(() => JsonConvert.DeserializeObject<T>(content));
                    }
                    else
                    {
                        retVal = default(T);
                    }
                }
                else
                {
                    retVal = default(T);

                    // returns FileName and Method Name
                    string thisFile = new StackTrace(true).GetFrame(0).GetFileName();
                    string thisMethod = new StackTrace(true).GetFrame(0).GetMethod().Name;
                    ErrLog.Log(thisFile, thisMethod, response.StatusCode.ToString());
                }
            }
            catch (Exception e)
            {
                retVal = default(T);
                ErrLog.Log(e);
            }

            return retVal;
        }

        public async Task<ResultObject> PostAsyncWithResultObject(string url, object data)
        {
            ResultObject result = null;

            try
            {
                var response = await PostAsync(url, data);
                var content = await response.Content.ReadAsStringAsync();

                // set this http util exceptions stuff
                if (HttpUtil.WasOperationSuccessful(response) == true)
                {
                    HttpUtil.ClearLastError();
                }
                else
                {
                    await HttpUtil.SetLastResponseErrorMessage(response);
                }

                // Only a success status yields a ResultObject. A 400 and other failures throw
                // InvalidOperationException with the server's message or the reason phrase, and
                // the catch below logs it, so the caller receives null in every failure case.
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<ResultObject>(content);
                }
                else if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var badRequestResponseContent = await response.Content.ReadAsStringAsync();
                    // A 400 body is read as HttpBadRequestResponse; if it deserializes to null,
                    // the exception is created with a null message.
                    var responseMsg = JsonConvert.DeserializeObject<HttpBadRequestResponse>(badRequestResponseContent);
                    throw new InvalidOperationException(responseMsg?.Message);
                }
                else
                {
                    throw new InvalidOperationException(response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                result = null;
                ErrLog.Log(e);
            }

            return result;
        }

        public async Task<HttpResponseMessage> PutAsync(string url, object data = null)
        {
            // Same contract as DeleteAsync, sent with PUT.
            HttpResponseMessage response = null;

            try
            {
                InitClientAndRequest(HttpMethod.Put, url, data);
                response = await _client.SendAsync(_request);

                // set this http util exceptions stuff
                if (HttpUtil.WasOperationSuccessful(response) == true)
                {
                    HttpUtil.ClearLastError();
                }
                else
                {
                    await HttpUtil.SetLastResponseErrorMessage(response);
                }
            }
            catch (Exception e)
            {
                response = null;
                ErrLog.Log(e);
            }

            return response;
        }

        public async Task<T> DeserializeResponseAsync<T>(HttpResponseMessage response, string content)
        {
            // Non-success responses skip every branch and return default(T); content that fails to
            // parse as a ResultObject is logged and also gives default(T).
            T responseData = default(T);

            try
            {
                if (response.IsSuccessStatusCode)
                {
                    var result = await Task.Run(() => JsonConvert.DeserializeObject<ResultObject>(content));

                    // When the body is a ResultObject with Data, T is read from Data's ToString
                    // text; otherwise the whole body is read as T.
                    if ((result != null) && (result.Data != null))
                    {
                        string resultStringData = await Task.Run(() => result.Data.ToString());

                        // For string results every [ and ] is removed and empty text becomes a
                        // JSON empty string: Data text ["abc"] becomes "abc" and deserializes to
                        // abc, while [] becomes "" and yields an empty string.
                        if (typeof(T) == typeof(string))
                        {
                            resultStringData = resultStringData.Replace("[", "");
                            resultStringData = resultStringData.Replace("]", "");

                            if (resultStringData == "")
                                resultStringData = "\"\"";
                        }

                        responseData = await Task.Run(() => JsonConvert.DeserializeObject<T>(resultStringData));
                    }
                    else
                    {
                        // Content is some other type of object
                        responseData = await Task.Run(() => JsonConvert.DeserializeObject<T>(content));
                    }
                }
            }
            catch (Exception e)
            {
                responseData = default(T);
                ErrLog.Log(e);
            }

            return responseData;
        }

        public async Task<T> PostAsyncWithCustomResultAndCustomHeader<T>(string url, object data, HttpPostHeader customHeader)
        {
            T result = default(T);

            try
            {
                // The single header is always wrapped in a list, so a null customHeader becomes a
                // list holding null.
                List<HttpPostHeader> customHdrList = new List<HttpPostHeader>
                {
                    customHeader
                };

                var response = await PostAsyncWithCustomHeaders(url, data, customHdrList);
                // A null response from PostAsyncWithCustomHeaders makes this line throw, so the
                // catch returns default(T).
                var content = await response.Content.ReadAsStringAsync();

                // set this http util exceptions stuff
                if (HttpUtil.WasOperationSuccessful(response) == true)
                {
                    HttpUtil.ClearLastError();
                }
                else
                {
                    await HttpUtil.SetLastResponseErrorMessage(response);
                }

                // Decoding matches PostAsyncWithCustomResult, unwrapping ResultObject.Data when
                // present.
                result = await DeserializeResponseAsync<T>(response, content);
            }
            catch (Exception e)
            {
                result = default(T);
                ErrLog.Log(e);
            }

            return result;
        }
    }
}
