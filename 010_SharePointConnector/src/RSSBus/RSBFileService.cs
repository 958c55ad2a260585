namespace RSSBus
{
	/// <summary>
	/// RSBFileService: compile-level declaration; members are added from its callers.
	/// </summary>
	public class RSBFileService
	{
		public string GetFileName(string arg0)
		{
			throw new System.NotImplementedException("RSBFileService.GetFileName");
		}

		public object OpenWrite(string arg0, string arg1, bool arg2)
		{
			throw new System.NotImplementedException("RSBFileService.OpenWrite");
		}
	}
}
