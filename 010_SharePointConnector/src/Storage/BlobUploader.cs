namespace SharePointConnector
{
	/// <summary>
	/// BlobUploader: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class BlobUploader
	{
		public static bool c(RSSBus.RSBContext arg0, byte[] arg1, bool arg2)
		{
			throw new System.NotImplementedException("BlobUploader.c");
		}

		public static bool p(string arg0, string arg1, byte[] arg2, bool arg3)
		{
			throw new System.NotImplementedException("BlobUploader.p");
		}

		public static bool Upload(RSSBus.RSBContext arg0, byte[] arg1, bool arg2)
		{
			throw new System.NotImplementedException("BlobUploader.Upload");
		}
	}
}
