namespace SharePointConnector
{
	/// <summary>
	/// PathBuilder2: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class PathBuilder2
	{
		public static string Combine(string arg0, object arg1)
		{
			throw new System.NotImplementedException("PathBuilder2.Combine");
		}

		public static bool Matches(object arg0, string arg1)
		{
			throw new System.NotImplementedException("PathBuilder2.Matches");
		}
	}
}
