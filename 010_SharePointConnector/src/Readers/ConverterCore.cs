namespace SharePointConnector
{
	/// <summary>
	/// ConverterCore: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ConverterCore : NameUtilities
	{
		public static string e(string arg0)
		{
			throw new System.NotImplementedException("ConverterCore.e");
		}

		public static object p;

		public static string W;
		public System.Exception i;
	}
}
