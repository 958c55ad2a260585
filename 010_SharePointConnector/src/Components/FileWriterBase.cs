namespace SharePointConnector
{
	/// <summary>
	/// FileWriterBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FileWriterBase
	{
		public static void EmitTextFile(RSSBus.RSBContext arg0, string arg1, string arg2, int arg3, bool arg4)
		{
			throw new System.NotImplementedException("FileWriterBase.EmitTextFile");
		}

		public static void WriteFile(RSSBus.RSBContext arg0, string arg1, string arg2, int arg3)
		{
			throw new System.NotImplementedException("FileWriterBase.WriteFile");
		}
	}
}
