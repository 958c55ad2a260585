namespace SharePointConnector
{
	/// <summary>
	/// Reads a body stream in blocks and hands each block, as the unnamed stream, to the text
	/// query operation; the stream is closed at the end.
	/// </summary>
	internal class StreamQueryRunner
	{
		private readonly BodyStream stream;
		private readonly IDecodeSink sink;

		public StreamQueryRunner(SharePointConnector.BodyStream arg0, SharePointConnector.IDecodeSink arg1, object arg2, string[] arg3)
		{
			stream = arg0;
			sink = arg1;
		}

		public void b()
		{
			TextQueryOperation operation = (TextQueryOperation) sink;
			try
			{
				byte[] buffer = new byte[8192];
				int read;
				while (!operation.Finished && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					byte[] block = new byte[read];
					System.Array.Copy(buffer, block, read);
					operation.Write(block, "", false);
				}
			}
			finally
			{
				stream.Close();
			}
		}
	}
}
