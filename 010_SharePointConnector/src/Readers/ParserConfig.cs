namespace SharePointConnector
{
	/// <summary>
	/// ParserConfig: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ParserConfig
	{
		public string[] atc;

		public string D;

		public bool E;

		public bool P;

		public static SharePointConnector.ParserConfig U()
		{
			throw new System.NotImplementedException("ParserConfig.U");
		}
	}
}
