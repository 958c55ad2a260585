using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using EvdeFen.JIRA;
using Newtonsoft.Json.Linq;

namespace bj210Q {
    /// <summary>
    /// Runs one REST request for a step and pushes the rows of its JSON reply: BZ adds the
    /// credentials, Sw the body, S and C see the headers and status, Sk maps an error.
    /// </summary>
    class RestRequestStep : IOperationStep {
        protected internal OperationContext F;
        protected internal RestRequest chi = new RestRequest();
        protected internal sr v = new sr();
        protected internal sp A;
        private ReplyReader handler;
        private string postData;
        private readonly List<ReplyRowHandler> rowHandlers = new List<ReplyRowHandler>();

        public RestRequestStep() { }
        public RestRequestStep(OperationContext op) { F = op; }
        public RestRequestStep(OperationContext op, ReplyReader handler) { F = op; this.handler = handler; }

        /// <summary>An error status and its message.</summary>
        public sealed class sp {
            public string Code; public string Message;
            public sp(string code, string message) { Code = code; Message = message; }
        }

        /// <summary>The reply: its status (I) and the files sent with the request (v).</summary>
        public sealed class sr {
            internal int Status;
            internal readonly List<Tuple<string, string, byte[]>> Files = new List<Tuple<string, string, byte[]>>();
            /// <summary>
            /// Only files added while Sw runs are sent: Execute clears this list just before
            /// calling it.
            /// </summary>
            public void v(string field, string fileName, byte[] content) { Files.Add(Tuple.Create(field, fileName, content)); }
            public int I() { return Status; }
        }

        public void l(string body, string url) { postData = body; chi.Iq(url); }
        /// <summary>
        /// Runs with the context held in F, so one must have been given first.
        /// </summary>
        public ValueRow[] n(string method) { chi.b(method); return Execute(F); }
        /// <summary>
        /// handlerType needs a parameterless constructor and must be a ReplyRowHandler, else the
        /// cast throws.
        /// </summary>
        public void E(Type handlerType, RowHandlerKinds.sY kind) { rowHandlers.Add((ReplyRowHandler)Activator.CreateInstance(handlerType)); }
        public void j(ReplyRowHandler rowHandler) { rowHandlers.Add(rowHandler); }

        /// <summary>Adds the credentials: a token header, or Basic from the api_key setting.</summary>
        public virtual void BZ() {
            string token = F.GetSetting("token");
            // Precedence: a bearer token only when OAuthVersion is "2.0"; else api_key, sent after
            // "Basic " as given; else user and password joined by a colon through ToBase64. With
            // none set, no header is added.
            if (!Vo.IsNullOrEmpty(token) && Vo.ao(F.GetSetting("OAuthVersion"), "2.0")) {
                chi.K("Authorization", "Bearer " + token);
            } else if (!Vo.IsNullOrEmpty(F.GetSetting("api_key"))) {
                chi.K("Authorization", "Basic " + F.GetSetting("api_key"));
            } else if (!Vo.IsNullOrEmpty(F.GetSetting("user"))) {
                chi.K("Authorization", "Basic " + Vo.ToBase64(F.GetSetting("user") + ":" + F.GetSetting("password")));
            }
        }

        public virtual void Sw(string value) { postData = value; }
        public virtual ReplyReader Bd() { return handler; }
        /// <summary>
        /// The default rethrows, so code after a call to Sk runs only when an override swallows the
        /// error.
        /// </summary>
        public virtual void Sk(Exception ex) { if (ex != null) { throw ex; } }
        /// <summary>
        /// S and C are hooks that do nothing by default.
        /// </summary>
        public virtual void S(string name, string value) { }
        public virtual void C(int code, string message) { }

        public string GetResultName() { return null; }

        /// <summary>Runs the request the context names: url and requesttype when given, else the OpSettings request.</summary>
        public void RunStep(OperationContext context) {
            F = context;
            var request = context.GetObject("OpSettings") as RestRequest;
            // The url and requesttype settings win when requesttype is set or there is no
            // OpSettings request; the method then defaults to "get".
            if (!Vo.IsNullOrEmpty(context.GetSetting("requesttype")) || request == null) {
                chi.Iq(context.GetSetting("url"));
                chi.b(Vo.ValueOrDefault(context.GetSetting("requesttype"), "get"));
            } else {
                chi.Iq(request.uV());
                chi.b(request.O());
            }
            // The request's XPaths are added even when the url came from the settings.
            if (request != null) {
                chi.XPaths.AddRange(request.XPaths);
            }
            // The postdata setting replaces any body given through l.
            postData = context.GetSetting("postdata");
            // Each row becomes one output row: names, then values, then the push.
            foreach (var row in Execute(context)) {
                context.GetOutput().CZ(row.GetNames());
                context.GetOutput().Bo(row.GetValues());
                context.PushRow();
            }
        }

        private ValueRow[] Execute(OperationContext context) {
            F = context;
            foreach (var header in context.GetSettings().GetNames().Select((name, i) => new { name, i }).Where(h => Vo.ao(h.name, "header:name")).ToList()) {
                chi.K(context.GetSettings().GetValueAt("header:name", 0), context.GetSettings().GetValueAt("header:value", 0));
            }
            // Credentials are added after the header settings.
            BZ();
            // UPLOAD is sent as a multipart POST.
            bool upload = Vo.ao(chi.O(), "UPLOAD");
            // A request sends the files that its own Sw adds, not those of an earlier request of this handler.
            v.Files.Clear();
            Sw(postData);
            var web = (HttpWebRequest)WebRequest.Create(chi.uV());
            web.Method = upload ? "POST" : chi.O().ToUpperInvariant();
            web.Accept = "application/json";
            HttpRequestSettings.ApplyProxy(web, context.GetSetting("ProxyServer"), context.GetSetting("ProxyPort"), context.GetSetting("SSLServerCert"));
            foreach (var header in chi.Headers) { web.Headers[header.Key] = header.Value; }
            // Cookie names and values pair by order: names a and b with one value 1 give "a=1;
            // b=".
            string[] cookieNames = context.GetSettings().GetNames().Select((n, i) => Vo.ao(n, "cookiename") ? context.GetSettings().GetValues()[i] : null).Where(n => n != null).ToArray();
            string[] cookieValues = context.GetSettings().GetNames().Select((n, i) => Vo.ao(n, "cookievalue") ? context.GetSettings().GetValues()[i] : null).Where(n => n != null).ToArray();
            if (cookieNames.Length > 0) {
                web.Headers[HttpRequestHeader.Cookie] = string.Join("; ", cookieNames.Select((n, i) => n + "=" + (i < cookieValues.Length ? cookieValues[i] : "")));
            }
            if (upload || v.Files.Count > 0) {
                // The boundary is new for each request. With no files an upload sends only the
                // closing boundary; postData is never part of a multipart body.
                string boundary = "----" + Guid.NewGuid().ToString("N");
                web.ContentType = "multipart/form-data; boundary=" + boundary;
                using (var stream = web.GetRequestStream()) {
                    foreach (var file in v.Files) {
                        byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + file.Item1 + "\"; filename=\"" + file.Item2 + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(file.Item3, 0, file.Item3.Length);
                        byte[] crlf = Encoding.UTF8.GetBytes("\r\n");
                        stream.Write(crlf, 0, crlf.Length);
                    }
                    byte[] tail = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                    stream.Write(tail, 0, tail.Length);
                }
            } else if (postData != null && web.Method != "GET" && web.Method != "DELETE") {
                // A body goes only with a non-null postData and a method other than GET or DELETE.
                byte[] body = Encoding.UTF8.GetBytes(postData);
                web.ContentType = "application/json";
                using (var stream = web.GetRequestStream()) { stream.Write(body, 0, body.Length); }
            }
            HttpWebResponse response;
            // An error status arrives as a WebException with a response; that response is read
            // like a success so its status and body reach the error handling. Without one (no
            // connection, timeout) the message is raised with "500".
            try {
                response = (HttpWebResponse)web.GetResponse();
            } catch (WebException ex) when (ex.Response is HttpWebResponse) {
                response = (HttpWebResponse)ex.Response;
            } catch (WebException ex) {
                throw new Eq("500", ex.Message);
            }
            byte[] content;
            using (response) {
                // Headers go to S before the body is read; the response is closed once its bytes
                // are copied.
                v.Status = (int)response.StatusCode;
                foreach (string name in response.Headers.AllKeys) { S(name, response.Headers[name]); }
                using (var memory = new MemoryStream()) {
                    response.GetResponseStream().CopyTo(memory);
                    content = memory.ToArray();
                }
            }
            // The reply is read as UTF-8.
            string text = Encoding.UTF8.GetString(content);
            // Any status of 400 or more: C sees it, then Sk, which throws by default; if an
            // override does not, no rows come back.
            if (v.Status >= 400) {
                string message = ErrorText(text);
                C(v.Status, message);
                Sk(new Eq(v.Status.ToString(), message));
                return new ValueRow[0];
            }
            // A file reply writes the raw bytes to its Path, replacing any file there, and gives
            // no rows.
            var download = handler as FileReplyReader ?? Bd() as FileReplyReader;
            if (download != null) {
                File.WriteAllBytes(download.Path, content);
                return new ValueRow[0];
            }
            return Rows(context, text);
        }

        private static string ErrorText(string body) {
            try {
                var json = JObject.Parse(body);
                var parts = new List<string>();
                foreach (var xpath in RestOperation.B ?? new string[0]) {
                    foreach (var token in JiraResultSet.Select(json, xpath.Replace("/*", ""))) {
                        if (token is JValue) { parts.Add(token.ToString()); }
                        else if (token is JObject o) { parts.AddRange(o.Properties().Where(p => p.Value is JValue).Select(p => p.Value.ToString())); }
                    }
                }
                if (parts.Count > 0) { return string.Join(" ", parts.Distinct()); }
            } catch (Exception) { }
            return body;
        }

        /// <summary>
        /// One row per element at the repeat path.
        /// </summary>
        private ValueRow[] Rows(OperationContext context, string text) {
            // A blank reply gives no rows rather than a parse error.
            if (Vo.IsNullOrEmpty(text.Trim())) { return new ValueRow[0]; }
            JToken root = JToken.Parse(text);
            // Repeat path: the repeatelementxpath setting, else the request's first XPath, else
            // "/json".
            string xpath = Vo.ValueOrDefault(context.GetSetting("repeatelementxpath"), chi.XPaths.Count > 0 ? chi.XPaths[0] : "/json");
            string subRepeat = context.GetSetting("SubRepeatElement");
            // The sub-path is used only when it lies below the repeat path, as
            // "/json/issues/fields/comment/comments" below "/json/issues".
            if (!Vo.IsNullOrEmpty(subRepeat) && subRepeat.StartsWith(xpath + "/", StringComparison.OrdinalIgnoreCase)) {
                // Child records (an issue's attachments, comments...) repeat inside each element.
                xpath = subRepeat;
            }
            // SN is called on every handler before the first element, SC after the last.
            foreach (var rowHandler in rowHandlers) { rowHandler.SN(context); }
            var rows = new List<ValueRow>();
            var settings = context.GetSettings();
            var mappings = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < settings.GetNames().Count; i++) {
                // An "xpath:Summary" setting maps the column Summary; 6 is the prefix length.
                if (settings.GetNames()[i].StartsWith("xpath:", StringComparison.OrdinalIgnoreCase)) {
                    mappings.Add(new KeyValuePair<string, string>(settings.GetNames()[i].Substring(6), settings.GetValues()[i]));
                }
            }
            foreach (var element in JiraResultSet.Select(root, xpath)) {
                var row = new ValueRow();
                row.Cd(false);
                foreach (var mapping in mappings) {
                    // A path below the repeat path is read from the element, a sibling path
                    // through Up; when Up gives null, the first match from the root is used, the
                    // same on every row.
                    string relative = mapping.Value.StartsWith(xpath + "/", StringComparison.OrdinalIgnoreCase) ? mapping.Value.Substring(xpath.Length + 1) : Up(xpath, mapping.Value);
                    string value = relative != null
                        ? Value(Relative(element, relative))
                        : Value(JiraResultSet.Select(root, mapping.Value).FirstOrDefault());
                    // A column the reply does not hold is not in the row (it reads as null).
                    if (value != null) {
                        row.SetValue(mapping.Key, value);
                    }
                }
                // mapped counts the mapped columns and raw adds the element's flattened fields;
                // the trim below takes the names in that order.
                int mapped = row.GetNames().Count;
                var flat = new JiraRow();
                JiraResultSet.Flatten(element, "", flat);
                foreach (var pair in flat.Values) { row.SetValue(pair.Key, pair.Value); }
                int raw = row.GetNames().Count;
                row.Cd(true);
                bool keep = true;
                foreach (var rowHandler in rowHandlers) {
                    rowHandler.SG(row);
                    // A handler can drop the row; later handlers still get it.
                    if (rowHandler.SH() || !rowHandler.So()) { keep = false; continue; }
                    rowHandler.ST(row);
                }
                if (keep && mappings.Count > 0) {
                    // The reply's own fields were only there for the handlers: the row is the mapped columns and what the handlers added.
                    var names = row.GetNames().Take(mapped).Concat(row.GetNames().Skip(raw)).ToList();
                    var values = row.GetValues().Take(mapped).Concat(row.GetValues().Skip(raw)).ToList();
                    row = new ValueRow();
                    row.CZ(names);
                    row.Bo(values);
                }
                // When any handler gives rows itself, the elements' rows are not returned.
                if (keep && !rowHandlers.Any(h => h.GivesRows)) { rows.Add(row); }
            }
            foreach (var rowHandler in rowHandlers) { rowHandler.SC(context); }
            return rows.ToArray();
        }

        /// <summary>
        /// A path beside the repeat path below the root ("/json/issues/fields/worklog/total" beside
        /// "/json/issues/fields/worklog/worklogs") from the row's element ("../total"): each row reads
        /// its own issue's. Null when the two share the root alone (the reply's "/json/total").
        /// </summary>
        private static string Up(string xpath, string path) {
            string[] repeat = xpath.Trim('/').Split('/');
            string[] steps = path.Trim('/').Split('/');
            int common = 0;
            while (common < repeat.Length && common < steps.Length && string.Equals(repeat[common], steps[common], StringComparison.OrdinalIgnoreCase)) {
                common++;
            }
            // One ".." per repeat step past the shared ones: 5 steps sharing 4 give "../total".
            return common < 2 ? null : string.Join("/", Enumerable.Repeat("..", repeat.Length - common).Concat(steps.Skip(common)));
        }

        /// <summary>Follows a path from an element: ".." is the enclosing object, a name its field.</summary>
        private static JToken Relative(JToken element, string path) {
            JToken current = element;
            foreach (var step in path.Split('/')) {
                if (current == null) { return null; }
                if (step == "..") {
                    // Arrays and properties are skipped, so ".." from an element of "worklogs"
                    // lands on the object holding that list.
                    current = current.Parent;
                    while (current != null && !(current is JObject)) { current = current.Parent; }
                } else {
                    var obj = current as JObject;
                    // Names match case-insensitively and the first match wins; a missing step
                    // gives null.
                    current = obj == null ? null : obj.Properties().FirstOrDefault(p => string.Equals(p.Name, step, StringComparison.OrdinalIgnoreCase))?.Value;
                }
            }
            return current;
        }

        /// <summary>A value as text: scalars as they are, lists of scalars joined with commas, the rest as JSON.</summary>
        private static string Value(JToken token) {
            // A JSON null gives null, which leaves the column out of the row.
            if (token == null || token.Type == JTokenType.Null) { return null; }
            var value = token as JValue;
            // Booleans as "true"/"false" rather than "True"; numbers in invariant culture, so 1.5
            // stays "1.5".
            if (value != null) { return value.Value is bool b ? (b ? "true" : "false") : Convert.ToString(value.Value, CultureInfo.InvariantCulture); }
            var array = token as JArray;
            // [1, "a", null] gives "1,a,"; an empty list gives "", not null.
            if (array != null && array.All(t => t is JValue)) { return string.Join(",", array.Select(t => Value(t))); }
            return token.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
