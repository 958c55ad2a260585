/*
 * Sends asynchronous HTTP GET and POST requests to a base URI and hands each outcome to a
 * SubscribeToResponse object that the caller gets back once the request has been started. Before
 * each request, CreateRequest turns the tokens from an IAuthTokenProvider into cookies. When a
 * reply arrives, the callback copies its headers, gunzips the body if needed and passes the
 * cookies back to the provider, so the tokens for later requests come from earlier responses.
 * Failures are reported through the same subscription as results: JSON requests get event args
 * with a status code and an exception, while video requests get a null stream. The file also holds
 * the event-args types and an in-memory token provider that replaces its whole token set on every
 * update.
 */
using ICSharpCode.SharpZipLib.GZip;
using Newtonsoft.Json;
using DALRITRO.Entities.Interfaces;
using DALRITRO.Entities.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace DALRITRO.Infrastructure
{
    /// <summary>
    /// Keeps only the base URI and the token provider between calls; each request gets its own
    /// HttpWebRequest and cookie container, and all reply handling happens in that request's
    /// callback.
    /// </summary>
    public class TinyLight
    {
        private string _baseURI;
        public IAuthTokenProvider AuthTokenProvider { get; set; }
        /// <summary>
        /// BaseUri is the prefix of every request URL and also the URI under which CreateRequest
        /// adds cookies, so it must parse as an absolute URI or new Uri throws.
        /// </summary>
        public string BaseUri { get { return _baseURI; } set { _baseURI = value; } }

        private static readonly bool SecureCookies = AppGlobal.Current.BaseUri.ToLower().StartsWith("https");

        public TinyLight(string baseUri) : this(baseUri, new DefaultAuthTokenProvider()) { }

        public TinyLight(string baseUri, IAuthTokenProvider authProvider)
        {
            BaseUri = baseUri;
            AuthTokenProvider = authProvider;
        }

        /// <summary>
        /// The Action wrapper runs synchronously on the calling thread; the result comes later
        /// through ResponseAvailable, raised from the completion callback of the asynchronous
        /// request.
        /// </summary>
        public ISubscribeToResponse<TinyLightResultReceivedEventArgs> GetJsonResource(string resource)
        {
            var onResponse = new SubscribeToResponse<TinyLightResultReceivedEventArgs>();
            new Action(() => MakeGetRequest(resource, onResponse)).Invoke();
            return onResponse;
        }

        private void MakeGetRequest(string resource, SubscribeToResponse<TinyLightResultReceivedEventArgs> onResponse)
        {
            new Action(() =>
            {
                // No request is made if no value is set for the resource
                if (string.IsNullOrEmpty(resource))
                {
                    // Returning here means ResponseAvailable is never raised for this
                    // subscription, so a caller waiting on it gets no callback at all.
                    return;
                }

                {
                    var url = string.Format("{0}{1}", GetUrlForResource(string.Empty), resource);

                    var onReqestStreamReady = new AsyncCallback(ar =>
                    {
                        // AsyncState is the request itself, because it is passed as the state
                        // argument of BeginGetResponse below.
                        var request = (HttpWebRequest)ar.AsyncState;
                        HttpWebResponse response = null;
                        var headers = new Dictionary<string, string>();
                        var resultJson = string.Empty;

                        if (!request.HaveResponse)
                        {
                            // Without a response there are no headers, so Headers is null on this
                            // path, unlike the empty dictionary used elsewhere.
                            onResponse.ResponseAvailable(new TinyLightResultReceivedEventArgs(resultJson, HttpStatusCode.NotFound, new Exception(string.Format("No Http response for {0}", request.RequestUri)), null));
                            return;
                        }
                        try
                        {
                            // EndGetResponse throws WebException for error statuses such as 404 or
                            // 500, which is why those replies are handled in the catch block
                            // rather than here.
                            using (response = (HttpWebResponse)request.EndGetResponse(ar))
                            {
                                if (response != null)
                                {
                                    // Cookies is filled because CreateRequest attached a
                                    // CookieContainer. Each successful reply hands all its cookies
                                    // to the provider, even when there are none;
                                    // InMemoryAuthProvider then ends up with an empty token set.
                                    if (response.Cookies != null)
                                    {
                                        // Note: Auth Tokens are only refreshed when we hit this marker
                                        AuthTokenProvider.SetAuthTokens(response.Cookies.Cast<Cookie>().ToArray());
                                    }

                                    if (response.Headers != null && response.Headers.Count > 0)
                                    {
                                        // AllKeys lists each header name once, and the indexer
                                        // joins repeated values with commas, so Add never meets a
                                        // duplicate key.
                                        response.Headers.AllKeys.ToList().ForEach(key => headers.Add(key, response.Headers[key]));
                                    }

                                    // The body is gunzipped only when IsCompressed matches the
                                    // Content-Encoding header exactly; any other encoding is read
                                    // as raw text.
                                    using (Stream str = IsCompressed(response) ? new GZipInputStream(response.GetResponseStream()) : response.GetResponseStream())
                                    using (var sr = new StreamReader(str))
                                    {
                                        resultJson = sr.ReadToEnd();
                                    }

                                    onResponse.ResponseAvailable(new TinyLightResultReceivedEventArgs(resultJson, response.StatusCode, null, headers));
                                    response.Close();
                                }
                            }
                        }
                        catch (WebException webEx)
                        {
                            // A request that got no reply at all (the connection failed; Mono then
                            // still reports HaveResponse) is reported as the no-response case above.
                            if (webEx.Response == null)
                            {
                                onResponse.ResponseAvailable(new TinyLightResultReceivedEventArgs(resultJson, HttpStatusCode.NotFound, webEx, null));
                                return;
                            }

                            // This is a reply with an error status. Its body and headers are still
                            // read, so subscribers can inspect the server's error payload
                            // alongside the status code.
                            using (HttpWebResponse errorResponse = (HttpWebResponse)webEx.Response)
                            {
                                using (Stream str = IsCompressed(errorResponse) ? new GZipInputStream(errorResponse.GetResponseStream()) : errorResponse.GetResponseStream())
                                using (var sr = new StreamReader(str))
                                {
                                    resultJson = sr.ReadToEnd();
                                }

                                var errorHeaders = new Dictionary<string, string>();
                                if (errorResponse.Headers.Count > 0)
                                {
                                    errorResponse.Headers.AllKeys.ToList().ForEach(key => errorHeaders.Add(key, errorResponse.Headers[key]));
                                }

                                // The wrapping WebException keeps the original exception as its
                                // inner exception and carries the error response, while the event
                                // args carry the real HttpStatusCode.
                                onResponse.ResponseAvailable(new TinyLightResultReceivedEventArgs(resultJson, errorResponse.StatusCode, new WebException(string.Format("TinyLight GET Web Exception for {0} with HttpCode {1}", request.RequestUri, (WebExceptionStatus)errorResponse.StatusCode), webEx, (WebExceptionStatus)errorResponse.StatusCode, errorResponse), errorHeaders));
                                errorResponse.Close();
                            }
                        }
                    });

                    // The callback is built first so it can be handed to BeginGetResponse together
                    // with the request as its state.
                    var httpRequest = CreateRequest(url);
                    httpRequest.Method = "GET";
                    httpRequest.BeginGetResponse(onReqestStreamReady, httpRequest);
                }
            }).Invoke();
        }

        /// <summary>
        /// Failures here give no status or exception: every failure path reports a null stream.
        /// Subscribers therefore cannot tell an HTTP error from a missing response.
        /// </summary>
        public ISubscribeToResponse<Stream> GetVideoResource(string resource)
        {
            var onResponse = new SubscribeToResponse<Stream>();
            new Action(() => MakeVideoRequest(resource, onResponse)).Invoke();
            return onResponse;
        }

        private void MakeVideoRequest(string resource, SubscribeToResponse<Stream> onResponse)
        {
            new Action(() =>
            {
                // No request is made if no value is set for the resource
                if (string.IsNullOrEmpty(resource))
                {
                    return;
                }

                {
                    var url = string.Format("{0}{1}", this.GetUrlForResource(string.Empty), resource);
                    var onReqestStreamReady = new AsyncCallback(ar =>
                    {
                        var request = (HttpWebRequest)ar.AsyncState;
                        HttpWebResponse response = null;
                        var headers = new Dictionary<string, string>();
                        var resultJson = string.Empty;

                        if (!request.HaveResponse)
                        {                            
                            onResponse.ResponseAvailable(null);
                            return;
                        }

                        try
                        {
                            using (response = (HttpWebResponse)request.EndGetResponse(ar))
                            {
                                if (response != null)
                                {
                                    if (response.Cookies != null)
                                    {
                                        // Note: Auth Tokens are only refreshed when we hit this marker
                                        AuthTokenProvider.SetAuthTokens(response.Cookies.Cast<Cookie>().ToArray());
                                    }

                                    if (response.Headers != null && response.Headers.Count > 0)
                                    {
                                        response.Headers.AllKeys.ToList().ForEach(key => headers.Add(key, response.Headers[key]));
                                    }

                                    // The whole body is copied into memory without any gzip
                                    // handling. After CopyTo the stream's position is at its end,
                                    // so a reader must seek to 0 before reading.
                                    Stream responseStream = new MemoryStream();
                                    response.GetResponseStream().CopyTo(responseStream);

                                    onResponse.ResponseAvailable(responseStream);
                                    response.Close();
                                }
                            }
                        }
                        catch (WebException webEx)
                        {
                            if (webEx.Response == null)
                            {
                                onResponse.ResponseAvailable(null);
                                return;
                            }

                            using (HttpWebResponse errorResponse = (HttpWebResponse)webEx.Response)
                            {
                                using (Stream str = IsCompressed(errorResponse) ? new GZipInputStream(errorResponse.GetResponseStream()) : errorResponse.GetResponseStream())
                                using (var sr = new StreamReader(str))
                                {
                                    resultJson = sr.ReadToEnd();
                                }

                                onResponse.ResponseAvailable(null);
                                errorResponse.Close();
                            }
                        }
                    });

                    var httpRequest = CreateRequest(url);
                    httpRequest.Method = "GET";
                    httpRequest.BeginGetResponse(onReqestStreamReady, httpRequest);
                }
            }).Invoke();
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "gzip" returns true, but "GZIP", "deflate" or
        /// "gzip, br" return false, and so does a missing header.
        /// </summary>
        private bool IsCompressed(HttpWebResponse response)
        {
            var encoding = response.Headers["Content-Encoding"];
            if (!string.IsNullOrEmpty(encoding) && encoding == "gzip")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the Accept header, attaches a fresh CookieContainer and adds one cookie per token.
        /// The caller still sets Method, and for POST also ContentType.
        /// </summary>
        public HttpWebRequest CreateRequest(string resourceUrl)
        {
            // Despite its name, this is the moment one day from now, used as the expiry of every
            // cookie added below.
            var now = DateTime.Now.AddDays(1);

            var httpRequest = (HttpWebRequest)HttpWebRequest.Create(resourceUrl);

            httpRequest.Accept = "application/json, text/javascript, application/calsano.v2";
            httpRequest.CookieContainer = new CookieContainer();

            // Tokens with a null or empty value are skipped, so they are never sent.
            foreach (var t in AuthTokenProvider.GetAuthTokens().Where(at => !string.IsNullOrEmpty(at.Value)))
            {
                // NOTE: Must use named parameters for Cookie, otherwise it will be added as Comments
                var cookie = new Cookie(t.Key, t.Value) { Path = "/", Secure = SecureCookies, Expires = now };

                // The Domain is set only for a non-loopback base URI and only when the helper
                // returns a non-empty value. Otherwise the container takes the domain from the Uri
                // passed to Add.
                if (!AppGlobal.Current.BaseUriIsLoopback)
                {
                    var cookieDomain = DomainHelper.GetCookieDomain(new Uri(AppGlobal.Current.BaseUri));
                    if (!string.IsNullOrEmpty(cookieDomain))
                    {
                        cookie.Domain = cookieDomain;
                    }
                }

                // The domain comes from the application-wide base URI but the cookie is added
                // under this instance's BaseUri. If the two disagree, CookieContainer.Add throws
                // CookieException.
                httpRequest.CookieContainer.Add(new Uri(BaseUri), cookie);
            }

            return httpRequest;
        }

        /// <summary>
        /// Sends jsonObject as the request body; the result arrives through the returned
        /// subscription in the same form as for GetJsonResource.
        /// </summary>
        public ISubscribeToResponse<TinyLightResultReceivedEventArgs> PostJSONResource(string resource, string jsonObject)
        {
            var retryAttempts = 1;
            return Post(resource, jsonObject, retryAttempts);
        }

        public ISubscribeToResponse<TinyLightResultReceivedEventArgs> PostJSONResource(string resource, string jsonObject, int numberOfRetries)
        {
            var numberOfRequested = 0;
            return Post(resource, jsonObject, numberOfRequested);
        }

        /// <summary>
        /// Creates the subscription and starts the request synchronously before returning it, just
        /// as GetJsonResource does.
        /// </summary>
        private ISubscribeToResponse<TinyLightResultReceivedEventArgs> Post(string resource, string jsonObject, int currentRetryAttempt)
        {
            var onResponse = new SubscribeToResponse<TinyLightResultReceivedEventArgs>();
            new Action(() => MakePostRequest(resource, jsonObject, currentRetryAttempt, onResponse)).Invoke();
            return onResponse;
        }

        /// <summary>
        /// Works in two asynchronous stages: BeginGetRequestStream lets the body be written, then
        /// BeginGetResponse collects the reply. Unlike GET there is no empty-resource check, so an
        /// empty resource posts to BaseUri itself.
        /// </summary>
        private void MakePostRequest(string resource, string jsonObject, int currentRetryAttempt, SubscribeToResponse<TinyLightResultReceivedEventArgs> onResponse)
        {
            new Action(() =>
            {
                {
                    var onReqestStreamReady = new AsyncCallback(res =>
                    {
                        // This is defined inside the request-stream callback but runs only after
                        // the body is sent, when the reply arrives.
                        var onHttpResponse = new AsyncCallback(res1 =>
                        {
                            var request = (HttpWebRequest)res1.AsyncState;
                            var resultJson = string.Empty;
                            var headers = new Dictionary<string, string>();

                            try
                            {
                                if (!request.HaveResponse)
                                {
                                    onResponse.ResponseAvailable(new TinyLightResultReceivedEventArgs(resultJson, HttpStatusCode.NotFound, new Exception(string.Format("No Http response for {0}", request.RequestUri)), null));
                                    return;
                                }

                                // As with GET, an error status makes EndGetResponse throw, which
                                // sends control to the catch block below.
                                using (var response = (HttpWebResponse)request.EndGetResponse(res1))
                                {
                                    if (response != null)
                                    {
                                        if (response.Cookies != null)
                                        {
                                            // Note: Auth Tokens are only refreshed when we hit this marker
                                            AuthTokenProvider.SetAuthTokens(response.Cookies.Cast<Cookie>().ToArray());
                                        }

                                        if (response.Headers != null && response.Headers.Count > 0)
                                        {
                                            response.Headers.AllKeys.ToList().ForEach(key => headers.Add(key, response.Headers[key]));
                                        }

                                        using (Stream str = IsCompressed(response) ? new GZipInputStream(response.GetResponseStream()) : response.GetResponseStream())
                                        using (var streamReader = new StreamReader(str))
                                        {
                                            resultJson = streamReader.ReadToEnd();
                                        }

                                        onResponse.ResponseAvailable(new TinyLightResultReceivedEventArgs(resultJson, response.StatusCode, null, headers));
                                        response.Close();
                                    }
                                }
                            }
                            catch (WebException webEx)
                            {
                                if (webEx.Response == null)
                                {
                                    onResponse.ResponseAvailable(new TinyLightResultReceivedEventArgs(resultJson, HttpStatusCode.NotFound, webEx, null));
                                    return;
                                }

                                using (var errorResponse = (HttpWebResponse)webEx.Response)
                                {
                                    //If a request fails with a sensible error response (400) the error response can be read and parsed as json
                                    if (errorResponse.ContentLength > 0)
                                    {
                                        using (Stream str = IsCompressed(errorResponse) ? new GZipInputStream(errorResponse.GetResponseStream()) : errorResponse.GetResponseStream())
                                        using (var sr = new StreamReader(str))
                                        {
                                            resultJson = sr.ReadToEnd();
                                        }
                                    }

                                    // headers is still empty here because EndGetResponse threw
                                    // before the success path filled it, so the error headers can
                                    // use the same dictionary without key clashes.
                                    if (errorResponse.Headers.Count > 0)
                                    {
                                        errorResponse.Headers.AllKeys.ToList().ForEach(key => headers.Add(key, errorResponse.Headers[key]));
                                    }

                                    onResponse.ResponseAvailable(new TinyLightResultReceivedEventArgs(resultJson, errorResponse.StatusCode, new WebException(string.Format("TinyLight POST Web Exception for {0} with HttpCode {1}", request.RequestUri, (WebExceptionStatus)errorResponse.StatusCode), webEx, (WebExceptionStatus)errorResponse.StatusCode, errorResponse), headers));
                                }
                            }
                        });

                        // If AsyncState is not an HttpWebRequest, nothing is reported. Here it is
                        // always the postRequest passed to BeginGetRequestStream.
                        var httpRequest = res.AsyncState as HttpWebRequest;
                        if (httpRequest != null)
                        {
                            Stream requestStream;
                            try
                            {
                                requestStream = httpRequest.EndGetRequestStream(res);
                            }
                            catch (WebException webEx)
                            {
                                // The connection failed before the body could be sent.
                                onResponse.ResponseAvailable(new TinyLightResultReceivedEventArgs(string.Empty, HttpStatusCode.NotFound, webEx, null));
                                return;
                            }
                            using (requestStream)
                            using (var streamWriter = new StreamWriter(requestStream))
                            {
                                // StreamWriter(Stream) encodes as UTF-8 without a byte order mark,
                                // which suits the application/json content type.
                                streamWriter.Write(jsonObject);
                                streamWriter.Flush();
                                streamWriter.Close();
                                // The writer is flushed and closed first, which ends the request
                                // body before the reply is requested.
                                httpRequest.BeginGetResponse(onHttpResponse, httpRequest);
                            }
                        }
                    });
                    var url = string.Format("{0}{1}", GetUrlForResource(string.Empty), resource);
                    var postRequest = CreateRequest(url);
                    postRequest.Method = "POST";
                    postRequest.ContentType = "application/json";
                    // The request is passed as the state so the stream callback can finish it with
                    // EndGetRequestStream.
                    postRequest.BeginGetRequestStream(onReqestStreamReady, postRequest);
                }
            }).Invoke();
        }

        /// <summary>
        /// Joins the two strings without a separator; every caller shown passes string.Empty, so
        /// the result is BaseUri.
        /// </summary>
        private string GetUrlForResource(string resourcePage)
        {
            return this.BaseUri + resourcePage;
        }
    }

    /// <summary>
    /// Carries the partition and row keys from which a paged batch read continues; both are stored
    /// as given, including null.
    /// </summary>
    public class TinyLightBatchResultsResceivedEventArgs : EventArgs
    {
        public string NextPartitionKey { get; set; }
        public string NextRowKey { get; set; }

        public TinyLightBatchResultsResceivedEventArgs(string nextPartitionKey, string nextRowKey)
        {
            NextPartitionKey = nextPartitionKey;
            NextRowKey = nextRowKey;
        }
    }

    /// <summary>
    /// Result is the body text, or "" when none was read. Error is null on success. Headers is null
    /// on the no-response paths and a dictionary on all other paths.
    /// </summary>
    public class TinyLightResultReceivedEventArgs : EventArgs
    {
        public string Result { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
        public Exception Error { get; set; }
        public Dictionary<string, string> Headers { get; set; }

        public TinyLightResultReceivedEventArgs(string result, HttpStatusCode httpCode, Exception error, Dictionary<string, string> headers)
        {
            Result = result;
            HttpStatusCode = httpCode;
            Error = error;
            Headers = headers;
        }
    }

    public class InMemoryAuthProvider : IAuthTokenProvider
    {
        private Dictionary<string, string> _authTokens;
        public Cookie AuthCookie { get; set; }

        /// <summary>
        /// ToDictionary throws ArgumentException on a duplicate key; calling with no arguments
        /// gives an empty token set.
        /// </summary>
        public InMemoryAuthProvider(params KeyValuePair<string, string>[] authTokens)
        {
            _authTokens = authTokens.ToDictionary(t => t.Key, t => t.Value);
        }

        public Dictionary<string, string> GetAuthTokens()
        {
            // Returns the live dictionary, so a caller's changes to it alter the provider's tokens
            // until the next SetAuthTokens replaces the dictionary.
            return _authTokens;
        }

        public void SetAuthTokens(params Cookie[] cookies)
        {
            // Replaces the whole set, so tokens missing from cookies are dropped. For example, a
            // reply with only a cookie named "a" leaves just "a", and two cookies with the same
            // name make ToDictionary throw.
            _authTokens = cookies.ToDictionary(c => c.Name, c => c.Value);
        }

        public void ClearAuthTokens()
        {
            // Clears the current dictionary in place, so a dictionary obtained earlier from
            // GetAuthTokens is emptied too, unless SetAuthTokens has replaced it since.
            _authTokens.Clear();
        }
    }
}
