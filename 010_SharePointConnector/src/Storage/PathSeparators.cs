namespace SharePointConnector
{
	/// <summary>
	/// PathSeparators: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class PathSeparators
	{
		public static char GetSeparator()
		{
			throw new System.NotImplementedException("PathSeparators.GetSeparator");
		}

		public static string J()
		{
			throw new System.NotImplementedException("PathSeparators.J");
		}

		public static SharePointConnector.PathSeparators M(string arg0, string arg1)
		{
			throw new System.NotImplementedException("PathSeparators.M");
		}

		public void r()
		{
			throw new System.NotImplementedException("PathSeparators.r");
		}
	}
}
