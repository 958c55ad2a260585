/*
 * Runs one HTTP request through HttpExecution and takes its events through the sink methods of
 * this class. Content events of kind 1 go to buffer and, while no error is pending, to a charset
 * decoder built with this object. A Content-Type header can replace that decoder. Errors from
 * sending or decoding are kept in pendingError and, after the finally block calls httpClient.L(),
 * are either handed to the response handler together with the buffer contents or thrown.
 */
using System;
using System.Net.Sockets;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Sends an HTTP request, keeps up to a fixed number of response bytes in memory
	/// and decodes the response text for the row writer.
	/// </summary>
	internal class HttpRequestHandler : ContentSource, EventSink, IDecodeSink
	{

		/// <summary>
		/// Set by ExecuteMethod or by x. Once it is set, later content chunks are no longer passed
		/// to the decoder.
		/// </summary>
		protected internal System.Exception pendingError = null;
		protected internal HttpExecution httpClient;
		protected internal ResponseHandler responseHandler;
		protected internal HttpRequestConfig session;
		protected internal ChunkBuffer buffer = new ChunkBuffer();
		protected internal IRowWriter textReceiver;
		private CharsetDecoder decoder;
		private int MaxMemSize = 1024;

		public HttpRequestHandler(HttpRequestConfig config, IRowWriter writer) : base()
		{
			session = config;
			httpClient = new HttpExecution(config);
			httpClient.t(this);
			decoder = new CharsetDecoder(config.GetCharset(), this);
			textReceiver = writer;
		}

		public void SendGet()
		{
			ExecuteMethod("GET");
		}

		public void SendPost()
		{
			ExecuteMethod("POST");
		}

		public void ExecuteMethod(string method)
		{
			try
			{
				httpClient.U(method);

			}
			catch (System.Exception e)
			{
				pendingError = e;
			}
			finally
			{
				httpClient.L();
			}
			// This runs after the finally block. With a null pendingError and no response handler
			// it does nothing; with a handler attached, the handler is still called with a null
			// exception.
			ReportError(pendingError);
		}

		private void ReportError(System.Exception exception)
		{
			RSSBus.RSBException exc = null;
			if (exception != null)
			{
				if (exception is RSSBus.RSBException)
				{
					exc = (RSSBus.RSBException)exception;
				}
				else
				{
					exc = ConnectorErrorCatalog.CreateError("ExecuteRequest", StringUtil.Td(exception));
				}
			}
			// When a response handler is attached, the error is passed to it instead of being
			// thrown.
			if (responseHandler != null)
			{
				responseHandler.G(httpClient.r(), buffer.n(), exc);
			}
			else if (exc != null)
			{
				throw exc;
			}
		}

		public HttpExecution GetHttpClient()
		{
			return httpClient;
		}

		public void SetUrl(string url)
		{
			httpClient.v(url);
		}

		public void f(int statusCode, string statusMessage)
		{
		}

		public void i(string name, int index, string value)
		{
		}


		public void m(int code, string text)
		{
		}

		public void f(int code)
		{
		}

		public void Y(int code, string text)
		{
		}

		public virtual void p(string name, string value)
		{
			// if we're given the content-type, reinitialize the decoder with the provided encoding
			if (StringUtil.EqualsIgnoreCase(name, "Content-Type"))
			{
				if (responseHandler != null)
				{
					responseHandler.T(value);
				}
				if (value.ToLower().Contains("charset"))
				{
					// The offset adds 8, the length of "charset=", to where "charset" starts. For
					// "text/html; charset=UTF-8" that is 11 + 8 = 19, the index of the "U".
					string charset = StringSlicer.P(value,value.ToLower().IndexOf("charset")+8);
					if (charset.Contains(";"))
					{
						charset = StringSlicer.F(charset,0,charset.IndexOf(";"));
					}
					if (StringUtil.EqualsIgnoreCase(charset, "windows-31j"))
					{
						charset = "shift_jis";
					}
					// If building the decoder throws, the exception is swallowed and the previous
					// decoder stays in use.
					try
					{
						decoder = new CharsetDecoder(charset, this);
					}
					catch (System.Exception)
					{
					}
				}
			}


		}

		public void N(int code, string name, string value)
		{
		}

		public void G(string text, bool[] flags)
		{
		}

		public void d(string name, string value, string domain, string path, string expires, bool isCookieValid)
		{
		}

		public void f(string name, int code, string value)
		{
		}

		public void x(int kind, long position, int length, byte[] data)
		{
			if (kind == 1)
			{
				try
				{
					if (buffer.b() < MaxMemSize)
					{
						buffer.O(data);
					}
					// Buffering above still happens after an error, but decoding stops.
					if (pendingError == null)
					{
						decoder.V(data, 0, data.Length);
					}
				}
				catch (System.Exception e)
				{
					pendingError = e;
				}
			}

		}

		public void Y(int count)
		{
		}

		public void m(string message)
		{
		}

		public void x(byte[] data, string name, string description, string type, bool[] flags)
		{

		}

		public void WriteText(char[] text, int offset, int length)
		{
			if (textReceiver != null)
			{
				textReceiver.K(text, offset, length);
			}
		}

		public void BeginRequest()
		{
			httpClient.U();
		}

		public void EndRequest()
		{
			httpClient.L();
		}
	}
}
