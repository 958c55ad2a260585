namespace SharePointConnector
{
	/// <summary>
	/// The key index of a vector item: column names (any letter case) to their positions.
	/// </summary>
	internal class ColumnIndexMap : HeaderMap
	{
		/// <summary>Puts the column's position.</summary>
		public void D(string arg0, int arg1)
		{
			this[arg0] = arg1;
		}
	}
}
