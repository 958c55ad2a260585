namespace SharePointConnector
{
	/// <summary>
	/// PathSelector: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class PathSelector
	{
		public bool J()
		{
			throw new System.NotImplementedException("PathSelector.J");
		}

		public string P()
		{
			throw new System.NotImplementedException("PathSelector.P");
		}
	}
}
