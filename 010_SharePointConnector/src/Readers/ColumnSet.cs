using EvdeFen.Sql;

namespace SharePointConnector
{
	/// <summary>
	/// The columns of a table as the readers walk them: by position (name, extra info) and by name.
	/// </summary>
	internal class ColumnSet
	{
		private readonly ColumnInfo[] columns;

		public ColumnSet(ColumnInfo[] columns)
		{
			this.columns = columns ?? new ColumnInfo[0];
		}

		/// <summary>The number of columns.</summary>
		public int t()
		{
			return columns.Length;
		}

		/// <summary>The column of that name (ignoring case), or null.</summary>
		public ColumnInfo t(string name)
		{
			foreach (ColumnInfo column in columns)
			{
				if (string.Equals(column.GetColumnName(), name, System.StringComparison.OrdinalIgnoreCase))
				{
					return column;
				}
			}
			return null;
		}

		/// <summary>All the columns.</summary>
		public ColumnInfo[] n()
		{
			return columns;
		}

		/// <summary>The name of column i.</summary>
		public string w(int i)
		{
			return columns[i].GetColumnName();
		}

		/// <summary>The extra info key of column i.</summary>
		public string dp(int i, string key)
		{
			return columns[i].GetExtraInfo(key);
		}
		public ColumnSet()
		{
		}
	}
}
