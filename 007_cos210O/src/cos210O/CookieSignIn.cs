using System;
using System.IO;
using System.Net;
using System.Text;

namespace cos210O {
	/// <summary>
	/// Cookie sign-in to the site: the user and password go to the site's sign-in address
	/// (&lt;url&gt;_forms/default.aspx?wa=wsignin1.0) and the cookies it sets come back as
	/// "name=value; name=value".
	/// </summary>
	internal static class CookieSignIn {
		public static string T(string url, string user, string password, OperationItem settings) {
			string address = url.TrimEnd('/') + "/_forms/default.aspx?wa=wsignin1.0";
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
			request.Method = "POST";
			request.AllowAutoRedirect = false;
			request.ContentType = "application/x-www-form-urlencoded";
			string proxy = settings == null ? null : settings.Fj("proxyserver");
			if (!string.IsNullOrEmpty(proxy)) {
				int port = 80;
				int.TryParse(settings.Fj("proxyport"), out port);
				request.Proxy = new WebProxy(proxy, port);
			}
			byte[] body = Encoding.UTF8.GetBytes("login=" + Uri.EscapeDataString(user ?? "") + "&passwd=" + Uri.EscapeDataString(password ?? ""));
			request.ContentLength = body.Length;
			using (Stream stream = request.GetRequestStream()) {
				stream.Write(body, 0, body.Length);
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)request.GetResponse();
			} catch (WebException ex) {
				response = ex.Response as HttpWebResponse;
				if (response == null) {
					throw new Uz("MSProject", "Sign-in failed: " + ex.Message);
				}
			}
			using (response) {
				StringBuilder cookies = new StringBuilder();
				string[] set = response.Headers.GetValues("Set-Cookie");
				foreach (string cookie in set ?? new string[0]) {
					string pair = cookie.Split(';')[0].Trim();
					if (pair.Length > 0) {
						if (cookies.Length > 0) {
							cookies.Append("; ");
						}
						cookies.Append(pair);
					}
				}
				if ((int)response.StatusCode >= 400 || cookies.Length == 0) {
					throw new Uz("MSProject", "Sign-in failed: the user or password was not accepted.");
				}
				return cookies.ToString();
			}
		}

		/// <summary>Single sign-on through ADFS, OKTA or OneLogin: those sign-in services are not available to this provider here.</summary>
		public static string o(string url, string user, string password, string ssoProperties, bool useSso, OperationItem settings) {
			throw new Uz("MSProject", "Single sign-on is not available; sign in with User and Password or give AuthCookie.");
		}
	}
}
