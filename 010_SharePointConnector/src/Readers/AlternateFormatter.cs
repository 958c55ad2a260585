namespace SharePointConnector
{
	/// <summary>
	/// AlternateFormatter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class AlternateFormatter : IValueFormatter
	{
		public string Format(string arg0, string[] arg1)
		{
			throw new System.NotImplementedException("AlternateFormatter.Format");
		}
	}
}
