namespace SharePointConnector
{
	/// <summary>
	/// FileService: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FileService : RSSBus.RSBFileService
	{
		/// <summary>
		/// These members are declared without override. If the base class declares virtual members
		/// with the same names, a call made through an RSBFileService reference does not reach
		/// these.
		/// </summary>
		public void CopyFile(string arg0, string arg1, string arg2)
		{
			throw new System.NotImplementedException("FileService.CopyFile");
		}

		public void CreateDir(string arg0, string arg1)
		{
			throw new System.NotImplementedException("FileService.CreateDir");
		}

		public void DeleteFile(object arg0, string arg1)
		{
			throw new System.NotImplementedException("FileService.DeleteFile");
		}

		public SharePointConnector.FileEntry[] Entries(string arg0, string arg1, string arg2)
		{
			throw new System.NotImplementedException("FileService.Entries");
		}

		public bool FileExists(string arg0, string arg1)
		{
			throw new System.NotImplementedException("FileService.FileExists");
		}

		public string GetFileName(string arg0)
		{
			throw new System.NotImplementedException("FileService.GetFileName");
		}

		public string GetFileType(string arg0, string arg1)
		{
			throw new System.NotImplementedException("FileService.GetFileType");
		}
	}
}
