namespace SharePointConnector
{
	/// <summary>
	/// NativeEntry: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class NativeEntry
	{
		public string oS()
		{
			throw new System.NotImplementedException("NativeEntry.oS");
		}

		public string oW()
		{
			throw new System.NotImplementedException("NativeEntry.oW");
		}

		public string oy()
		{
			throw new System.NotImplementedException("NativeEntry.oy");
		}
	}
}
