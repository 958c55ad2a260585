using System.IO;

namespace SharePointConnector
{
	/// <summary>
	/// A body held in memory (the bytes of a document to upload).
	/// </summary>
	internal class MemoryContentStream : BodyStream
	{
		public MemoryContentStream(byte[] content)
			: base(new MemoryStream(content ?? new byte[0]))
		{
		}
	}
}
