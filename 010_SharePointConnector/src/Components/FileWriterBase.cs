namespace SharePointConnector
{
	/// <summary>
	/// Writes the files the operations make (schema scripts).
	/// </summary>
	internal class FileWriterBase
	{
		public static void EmitTextFile(RSSBus.RSBContext arg0, string arg1, string arg2, int arg3, bool arg4)
		{
			throw new System.NotImplementedException("FileWriterBase.EmitTextFile");
		}

		/// <summary>Writes the text (UTF-8) to the file, replacing it, and makes its folder when missing.</summary>
		public static void WriteFile(RSSBus.RSBContext arg0, string arg1, string arg2, int arg3)
		{
			string folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(arg2));
			System.IO.Directory.CreateDirectory(folder);
			System.IO.File.WriteAllText(arg2, arg1, new System.Text.UTF8Encoding(false));
		}
	}
}
