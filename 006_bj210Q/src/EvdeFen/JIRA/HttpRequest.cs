using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;

namespace EvdeFen.JIRA {
    /// <summary>One HTTP exchange: the post data sent, the status, body and cookies received.</summary>
    class HttpRequest {
        private readonly HttpRequestSettings _settings;
        private string _postData;
        private string _contentType = "application/x-www-form-urlencoded";
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private int _statusCode;
        private CollectionHelper _responseCookies = new CollectionHelper();

        public HttpRequest(HttpRequestSettings settings) {
            _settings = settings;
        }

        public void SetPostData(string postData) {
            _postData = postData;
        }

        public int GetStatusCode() {
            return _statusCode;
        }

        public CollectionHelper GetResponseCookies() {
            return _responseCookies;
        }

        internal void SetContentType(string contentType) {
            _contentType = contentType;
        }

        internal void SetHeader(string name, string value) {
            _headers[name] = value;
        }

        /// <summary>Sends the request; a status outside 2xx (and 3xx when allowed) throws HttpStatusException.</summary>
        internal string Send(string method, bool redirectIsSuccess) {
            var request = (HttpWebRequest)WebRequest.Create(_settings.Uri);
            request.Method = string.IsNullOrEmpty(method) ? (_postData == null ? "GET" : "POST") : method.ToUpperInvariant();
            request.AllowAutoRedirect = _settings.FollowRedirects;
            _settings.ApplyProxy(request);
            request.Accept = "application/json";
            if (_settings.Authorization != null) {
                request.Headers[HttpRequestHeader.Authorization] = _settings.Authorization;
            }
            if (_settings.Cookies != null) {
                request.Headers[HttpRequestHeader.Cookie] = _settings.Cookies;
            }
            foreach (var header in _headers) {
                request.Headers[header.Key] = header.Value;
            }
            if (_postData != null && request.Method != "GET") {
                byte[] body = Encoding.UTF8.GetBytes(_postData);
                request.ContentType = _contentType;
                using (var stream = request.GetRequestStream()) {
                    stream.Write(body, 0, body.Length);
                }
            }
            HttpWebResponse response;
            try {
                response = (HttpWebResponse)request.GetResponse();
            } catch (WebException ex) when (ex.Response is HttpWebResponse) {
                response = (HttpWebResponse)ex.Response;
            } catch (WebException ex) {
                throw new EvdeFenException("500", ex.Message);
            }
            using (response) {
                _statusCode = (int)response.StatusCode;
                _responseCookies = new CollectionHelper();
                foreach (var header in response.Headers.GetValues("Set-Cookie") ?? new string[0]) {
                    string pair = header.Split(';')[0];
                    int eq = pair.IndexOf('=');
                    if (eq > 0) {
                        _responseCookies.Set(pair.Substring(0, eq).Trim(), pair.Substring(eq + 1).Trim());
                    }
                }
                string text;
                using (var reader = new StreamReader(response.GetResponseStream())) {
                    text = reader.ReadToEnd();
                }
                bool ok = (_statusCode >= 200 && _statusCode < 300) || (redirectIsSuccess && _statusCode >= 300 && _statusCode < 400);
                if (!ok) {
                    throw new HttpStatusException(_statusCode, ErrorMessage(_statusCode, text));
                }
                return text;
            }
        }

        private static string ErrorMessage(int status, string body) {
            try {
                var json = JObject.Parse(body);
                var messages = (json["errorMessages"] as JArray)?.Select(t => t.ToString()).ToList() ?? new List<string>();
                if (json["errors"] is JObject errors) {
                    messages.AddRange(errors.Properties().Select(p => p.Value.ToString()));
                }
                if (messages.Count > 0) {
                    return status + ": " + string.Join(" ", messages);
                }
            } catch (Exception) {
            }
            return status + ": " + body;
        }
    }
}
