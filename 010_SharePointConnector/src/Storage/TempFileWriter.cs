using System.IO;

namespace SharePointConnector
{
	/// <summary>
	/// A local temporary file that a store downloads into (StorageArgs hands it the body when the
	/// request has no handler); Wj closes it.
	/// </summary>
	internal class TempFileWriter : ITransformInput
	{
		private readonly string path;
		private readonly bool append;
		private FileStream stream;

		public TempFileWriter(object arg0)
		{
			path = arg0 as string;
		}

		public TempFileWriter(string arg0, bool arg1)
		{
			path = arg0;
			append = arg1;
		}

		/// <summary>Writes the bytes to the file, creating it (or adding to it) on the first write.</summary>
		public void Write(byte[] data)
		{
			if (stream == null)
			{
				stream = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
			}
			stream.Write(data, 0, data.Length);
		}

		public void Wj()
		{
			if (stream != null)
			{
				stream.Close();
				stream = null;
			}
		}
	}
}
