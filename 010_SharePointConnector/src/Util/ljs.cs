namespace SharePointConnector
{
	/// <summary>
	/// ljs: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ljs
	{
		public object e()
		{
			throw new System.NotImplementedException("ljs.e");
		}

		public object y()
		{
			throw new System.NotImplementedException("ljs.y");
		}
	}
}
