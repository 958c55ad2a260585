namespace SharePointConnector
{
	/// <summary>
	/// The cursor of a SOAP client's response: f tells whether the last call succeeded, F() counts
	/// the attributes of the element under the cursor, M() is the text the object holds (the
	/// service URL, for a session's E).
	/// </summary>
	internal class ResponseCursor
	{
		internal string text = "";

		public virtual int F()
		{
			return 0;
		}

		public bool f;

		public virtual string M()
		{
			return text;
		}
	}
}
