namespace SharePointConnector
{
	/// <summary>
	/// NameUtilities: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class NameUtilities
	{
		public static string e(string arg0)
		{
			throw new System.NotImplementedException("NameUtilities.e");
		}

		public void q(string arg0)
		{
			throw new System.NotImplementedException("NameUtilities.q");
		}

		public static string W;
	}
}
