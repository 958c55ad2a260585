using System;
using System.IO;
using System.Net;
using System.Text;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// One HTTP exchange over HttpWebRequest, set up from an HttpRequestConfig (URL, headers,
	/// authorization, accept, content type, user agent, timeout, proxy). The body is set with v
	/// (text) or a (bytes); t sends a GET, V a POST, c a PUT. The response's headers and body go to
	/// the sink bound with t(sink) (a StorageArgs); P and r give the response headers and status.
	/// A status of 400 or more is raised as an RSBException with the status and the body.
	/// </summary>
	internal class HttpExecution
	{
		private readonly HttpRequestConfig config;
		private byte[] body;
		private object sink;
		private HeaderMap responseHeaders = new HeaderMap();
		private int status;
		private HttpWebRequest request;

		public HttpExecution(SharePointConnector.HttpRequestConfig arg0)
		{
			config = arg0;
		}

		public HttpExecution(SharePointConnector.HttpRequestConfig arg0, bool arg1)
		{
			config = arg0;
		}

		/// <summary>The request body, as bytes.</summary>
		public void a(object arg0)
		{
			body = arg0 as byte[];
		}

		/// <summary>Sends the request with PUT.</summary>
		public void c()
		{
			Send("PUT");
		}

		/// <summary>Ends the exchange.</summary>
		public void L()
		{
			U();
		}

		public SharePointConnector.HeaderMap P()
		{
			return responseHeaders;
		}

		public int r()
		{
			return status;
		}

		/// <summary>Sends the request with GET (POST when a body is set).</summary>
		public void t()
		{
			Send(body == null ? "GET" : "POST");
		}

		/// <summary>Binds the sink the response goes to.</summary>
		public void t(object arg0)
		{
			sink = arg0;
		}

		/// <summary>Stops a request under way.</summary>
		public void U()
		{
			if (request != null)
			{
				request.Abort();
				request = null;
			}
		}

		/// <summary>Sends the request with the method.</summary>
		public void U(string arg0)
		{
			Send(arg0);
		}

		/// <summary>Sends the request with POST.</summary>
		public void V()
		{
			Send("POST");
		}

		/// <summary>The request body, as text.</summary>
		public void v(string arg0)
		{
			body = arg0 == null ? null : Encoding.UTF8.GetBytes(arg0);
		}

		/// <summary>Sends the request with the method; the response body, as text.</summary>
		internal string Send(string method)
		{
			request = (HttpWebRequest)WebRequest.Create(config.GetUrl());
			request.Method = method;
			if (config.GetTimeout() > 0)
			{
				request.Timeout = config.GetTimeout() * 1000;
			}
			if (!StringUtil.xw(config.GetAccept()))
			{
				request.Accept = config.GetAccept();
			}
			if (!StringUtil.xw(config.GetUserAgent()))
			{
				request.UserAgent = config.GetUserAgent();
			}
			if (!StringUtil.xw(config.GetAuthentication()))
			{
				request.Headers["Authorization"] = config.GetAuthentication();
			}
			else if (!StringUtil.xw(config.GetUser()))
			{
				request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(config.GetUser() + ":" + config.GetPassword()));
			}
			if (!StringUtil.xw(config.GetProxyServer()))
			{
				request.Proxy = new WebProxy(config.GetProxyServer(), config.GetProxyPort());
			}
			foreach (System.Collections.DictionaryEntry header in config.GetHeaders())
			{
				request.Headers[(string)header.Key] = (string)header.Value;
			}
			if (body != null)
			{
				request.ContentType = StringUtil.PT(config.GetContentType(), "application/x-www-form-urlencoded");
				using (Stream output = request.GetRequestStream())
				{
					output.Write(body, 0, body.Length);
				}
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex) when (ex.Response is HttpWebResponse)
			{
				response = (HttpWebResponse)ex.Response;
			}
			using (response)
			{
				status = (int)response.StatusCode;
				responseHeaders = new HeaderMap();
				StorageArgs args = sink as StorageArgs;
				foreach (string name in response.Headers.AllKeys)
				{
					responseHeaders.D(name, response.Headers[name]);
					if (args != null)
					{
						args.OnHeader(name, response.Headers[name]);
					}
				}
				byte[] data;
				using (Stream input = response.GetResponseStream())
				using (MemoryStream copy = new MemoryStream())
				{
					input.CopyTo(copy);
					data = copy.ToArray();
				}
				if (status >= 400)
				{
					throw new RSBException(status.ToString(), status + " " + response.StatusDescription + ": " + Encoding.UTF8.GetString(data));
				}
				if (args != null)
				{
					args.Deliver(data);
				}
				return Encoding.UTF8.GetString(data);
			}
		}
	}
}
