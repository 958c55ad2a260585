using System.Text;

namespace SharePointConnector
{
	/// <summary>
	/// What a store reads into: a body is decoded in the request's charset and handed, as text,
	/// to the request's handler (ConnectionSettings.SetHandler), which is then told the data ended;
	/// with no handler, the bytes go to the request's temporary file (ConnectionSettings.SetBuffer).
	/// n(store) keeps the outermost store that reads into it.
	/// </summary>
	internal class StorageArgs : ContentSource, IHttpEventListener
	{
		protected internal ConnectionSettings settings;

		public StorageArgs(ConnectionSettings settings)
		{
			this.settings = settings;
		}

		/// <summary>Decodes a response body; detected[0] tells whether a charset was found in it.</summary>
		protected internal virtual string xv(byte[] data, string defaultCharset, bool[] detected, int[] offset)
		{
			Encoding encoding = StringUtil.IsNullOrEmpty(defaultCharset) ? Encoding.UTF8 : Encoding.GetEncoding(defaultCharset);
			int start = offset != null && offset.Length > 0 ? offset[0] : 0;
			return encoding.GetString(data, start, data.Length - start);
		}

		/// <summary>A response header (the three names the listeners override).</summary>
		public virtual void p(string name, string value) { }

		/// <summary>A response header from the transport: handed on to p, which collectors override.</summary>
		public virtual void OnHeader(string name, string val)
		{
			p(name, val);
		}

		public virtual void AddHeader(string name, string value) { }

		public virtual void OnCookie(string name, string val, string expires, string path, string domain, bool secure) { }
		public System.Exception cph;

		/// <summary>Close: the body is handed on whole, so nothing is held open.</summary>
		public void J()
		{
		}

		public SharePointConnector.ITransformInput n()
		{
			throw new System.NotImplementedException("StorageArgs.n");
		}

		private IFileStore store;

		public void n(SharePointConnector.IFileStore arg0)
		{
			store = arg0;
		}

		/// <summary>A whole body read: decoded and handed to the handler, then the end of data.</summary>
		internal void Deliver(byte[] data)
		{
			IRowWriter handler = settings.GetHandler();
			if (handler == null)
			{
				TempFileWriter buffer = settings.GetBuffer() as TempFileWriter;
				if (buffer != null)
				{
					buffer.Write(data);
					buffer.Wj();
				}
				return;
			}
			bool[] detected = new bool[1];
			int[] offset = new int[1];
			if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
			{
				offset[0] = 3;
			}
			char[] text = xv(data, settings.GetCharset(), detected, offset).ToCharArray();
			handler.K(text, 0, text.Length);
			handler.N();
		}

		/// <summary>An FTP download, or a file share's record: the client hands the file's bytes whole.</summary>
		public override void x(int direction, long transferred, int percent, byte[] data)
		{
			Deliver(data);
		}

		/// <summary>A server certificate the client does not trust: accepted as the SSLServerCert setting names it, as a client with no listener checks it.</summary>
		public override void x(byte[] certificate, string subject, string issuer, string status, bool[] accept)
		{
			try
			{
				accept[0] = BlobUploader.p(StringUtil.IfEmpty(settings.GetAttribute("SSLServerCert"), settings.GetAttribute("SSLCert")), settings.GetAttribute("Logfile"), certificate, accept[0]);
			}
			catch (RSSBus.RSBException)
			{
			}
		}

		/// <summary>The file-share client's other events (progress, log, status) change nothing here.</summary>
		public void dW(int offset, int length, bool[] cancel) { }
		public void i(string owner, string filterType, string path, int code, string text, long size, string info) { }
		public void N(int level, string message, string logType) { }
		public void xC(int direction, long transferred, long total, int percent) { }
		public void xR(string name, string value, string extra, int code) { }

		public void q(object arg0)
		{
			throw new System.NotImplementedException("StorageArgs.q");
		}

		/// <summary>Flush: the body is handed on whole, so nothing is held back.</summary>
		public void U()
		{
		}
		public SharePointConnector.StringMap<string, string> w()
		{
			throw new System.NotImplementedException("StorageArgs.w");
		}
	}
}
