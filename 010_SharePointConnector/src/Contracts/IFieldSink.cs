namespace SharePointConnector
{
	/// <summary>
	/// What the delimited reader hands its parsed text to: one call per field, one per line end.
	/// </summary>
	internal interface IFieldSink
	{
		void OnField(string text);

		void OnRowEnd();
	}
}
