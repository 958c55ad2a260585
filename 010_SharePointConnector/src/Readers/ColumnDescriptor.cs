namespace SharePointConnector
{
	/// <summary>
	/// A column found while sampling rows: its name (c), its detected type (X, set by D) and the
	/// longest value seen.
	/// </summary>
	internal class ColumnDescriptor
	{
		private readonly string name;

		private string type;

		internal int Length;

		public ColumnDescriptor(string name)
		{
			this.name = name;
		}

		public string c()
		{
			return name;
		}

		public void D(string type)
		{
			this.type = type;
		}

		/// <summary>The detected type; "string" when no value decided it.</summary>
		public string X()
		{
			return type ?? "string";
		}

		internal string Type
		{
			get { return type; }
		}
	}
}
