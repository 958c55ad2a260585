using System;
using System.IO;
using System.Net;

namespace DevOpsConnector {
	/// <summary>
	/// One exchange of a request: the body sent (c), and after it ran the status, the response
	/// headers (B) and the cookies the server set (r). h runs it as a GET.
	/// </summary>
	internal class HttpBody {
		public readonly HttpRequest Request;
		public string Body;
		public int StatusCode;
		private readonly ObjectDictionary responseHeaders = new ObjectDictionary();
		private readonly ObjectDictionary cookies = new ObjectDictionary();

		public HttpBody(HttpRequest request) {
			this.Request = request;
		}

		public void c(string body) {
			this.Body = body;
		}

		/// <summary>The status code of the reply (0 before one came).</summary>
		public int N() {
			return StatusCode;
		}

		public ObjectDictionary B() {
			return responseHeaders;
		}

		public ObjectDictionary r() {
			return cookies;
		}

		public void h() {
			new HttpExecutor().n(this, "GET");
		}

		internal void SetResponse(HttpWebResponse response) {
			StatusCode = (int)response.StatusCode;
			foreach (string name in response.Headers.AllKeys) {
				responseHeaders.Put(name, response.Headers[name]);
			}
			foreach (Cookie cookie in response.Cookies) {
				cookies.Put(cookie.Name, cookie.Value);
			}
		}
	}
}
