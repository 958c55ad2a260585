namespace SharePointConnector
{
	/// <summary>
	/// TextFormatter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class TextFormatter : IValueFormatter
	{
		public string Format(string arg0, string[] arg1)
		{
			throw new System.NotImplementedException("TextFormatter.Format");
		}
	}
}
