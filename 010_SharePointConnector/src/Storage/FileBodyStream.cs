using System.IO;

namespace SharePointConnector
{
	/// <summary>
	/// A body read from (or written to) a file: opened for reading when it exists, else created.
	/// </summary>
	internal class FileBodyStream : BodyStream
	{
		public FileBodyStream(string path)
			: base(File.Exists(path) ? (Stream)File.OpenRead(path) : File.Create(path))
		{
		}
	}
}
