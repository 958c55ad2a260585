using System;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Sends an exchange with the given method: d for a call whose reply is not read, n for a
	/// download (the reply's bytes). A status of 400 or more raises a DataAccessException with the
	/// status as its code and the reply text as its message.
	/// </summary>
	internal class HttpExecutor {
		public void d(HttpBody exchange, string method) {
			n(exchange, method);
		}

		public byte[] n(HttpBody exchange, string method) {
			HttpRequest request = exchange.Request;
			HttpWebRequest web = (HttpWebRequest)WebRequest.Create(request.Url);
			web.Method = method.ToUpperInvariant();
			web.CookieContainer = new CookieContainer();
			string authorization = request.GetAuthorization();
			if (authorization != null) web.Headers[HttpRequestHeader.Authorization] = authorization;
			foreach (var header in request.Headers) web.Headers[header.Key] = header.Value;
			if (exchange.Body != null) {
				byte[] body = Encoding.UTF8.GetBytes(exchange.Body);
				web.ContentType = request.ContentType ?? "application/json";
				web.ContentLength = body.Length;
				using (Stream stream = web.GetRequestStream()) stream.Write(body, 0, body.Length);
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)web.GetResponse();
			} catch (WebException ex) {
				response = ex.Response as HttpWebResponse;
				if (response == null) throw new DataAccessException("", ex.Message, ex);
			}
			using (response) {
				exchange.SetResponse(response);
				byte[] content;
				using (Stream stream = response.GetResponseStream())
				using (MemoryStream copy = new MemoryStream()) {
					if (stream != null) stream.CopyTo(copy);
					content = copy.ToArray();
				}
				if ((int)response.StatusCode >= 400) {
					throw new DataAccessException(((int)response.StatusCode).ToString(), Encoding.UTF8.GetString(content));
				}
				return content;
			}
		}
	}
}
