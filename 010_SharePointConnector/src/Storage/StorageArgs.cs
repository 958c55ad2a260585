using System.Text;

namespace SharePointConnector
{
	/// <summary>
	/// StorageArgs: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class StorageArgs : ContentSource
	{
		protected internal ConnectionSettings settings;

		public StorageArgs(ConnectionSettings settings)
		{
			this.settings = settings;
		}

		/// <summary>Decodes a response body; detected[0] tells whether a charset was found in it.</summary>
		protected internal virtual string xv(byte[] data, string defaultCharset, bool[] detected, int[] offset)
		{
			Encoding encoding = StringUtil.xw(defaultCharset) ? Encoding.UTF8 : Encoding.GetEncoding(defaultCharset);
			int start = offset != null && offset.Length > 0 ? offset[0] : 0;
			return encoding.GetString(data, start, data.Length - start);
		}

		/// <summary>A response header (the three names the listeners override).</summary>
		public virtual void p(string name, string value) { }

		public virtual void OnHeader(string name, string val) { }

		public virtual void AddHeader(string name, string value) { }

		public virtual void OnCookie(string name, string val, string expires, string path, string domain, bool secure) { }
		public System.Exception cph;

		public void J()
		{
			throw new System.NotImplementedException("StorageArgs.J");
		}

		public SharePointConnector.ITransformInput n()
		{
			throw new System.NotImplementedException("StorageArgs.n");
		}

		public void n(SharePointConnector.IFileStore arg0)
		{
			throw new System.NotImplementedException("StorageArgs.n");
		}

		public void q(object arg0)
		{
			throw new System.NotImplementedException("StorageArgs.q");
		}

		public void U()
		{
			throw new System.NotImplementedException("StorageArgs.U");
		}
		public SharePointConnector.StringMap<string, string> w()
		{
			throw new System.NotImplementedException("StorageArgs.w");
		}
	}
}
