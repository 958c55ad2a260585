namespace SharePointConnector
{
	/// <summary>
	/// UploadScheduler: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class UploadScheduler
	{
		public UploadScheduler(object arg0, int arg1)
		{
		}

		public void P(object arg0)
		{
			throw new System.NotImplementedException("UploadScheduler.P");
		}
	}
}
