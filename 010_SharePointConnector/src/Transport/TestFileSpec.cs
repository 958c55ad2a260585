namespace SharePointConnector
{
	/// <summary>
	/// TestFileSpec: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class TestFileSpec
	{
		public static SharePointConnector.TestFileSpec e(string arg0, string arg1)
		{
			throw new System.NotImplementedException("TestFileSpec.e");
		}
	}
}
