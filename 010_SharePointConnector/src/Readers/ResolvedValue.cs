namespace SharePointConnector
{
	/// <summary>
	/// ResolvedValue: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ResolvedValue
	{
		public string I;

		public StringList<string> jA()
		{
			throw new System.NotImplementedException("ResolvedValue.jA");
		}

		public string jH()
		{
			throw new System.NotImplementedException("ResolvedValue.jH");
		}

		public TableLookup.OperandKind R;
	}
}
