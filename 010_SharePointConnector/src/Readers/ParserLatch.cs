namespace SharePointConnector
{
	/// <summary>
	/// A one-way flag of the JSON reader (JsonItemParser.K): set (a) once the first row has been
	/// opened, read with P. Text seen before it is the document's header text.
	/// </summary>
	internal class ParserLatch
	{
		private bool set;

		public bool P()
		{
			return set;
		}

		public void a()
		{
			set = true;
		}

		internal void Reset()
		{
			set = false;
		}
	}
}
