namespace SharePointConnector
{
	/// <summary>
	/// StringLengthHelper: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class StringLengthHelper
	{
		public static int O(object arg0)
		{
			throw new System.NotImplementedException("StringLengthHelper.O");
		}
	}
}
