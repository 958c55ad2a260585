namespace SharePointConnector
{
	/// <summary>
	/// PathStep: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class PathStep
	{
		public bool J()
		{
			throw new System.NotImplementedException("PathStep.J");
		}

		public string U()
		{
			throw new System.NotImplementedException("PathStep.U");
		}
	}
}
