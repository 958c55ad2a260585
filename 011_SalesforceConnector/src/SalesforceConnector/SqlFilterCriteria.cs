/*
 * Holds one filter condition as plain fields: column name, comparison, table alias, table and a
 * list of string values, with no checks in any setter.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Transactions;
using System.Xml.Serialization;
using SalesforceConnector;

namespace SalesforceConnector
{
	internal class SqlFilterCriteria
	{
		public string GetColumnName()
		{
			string value = this.columnName;
			return value;
		}

		public void SetColumnName(string value)
		{
			this.columnName = value;
		}

		public void SetComparison(EvdeFen.Sql.ComparisonType value)
		{
			this.comparison = value;
		}

		public void SetTableAlias(string value)
		{
			this.tableAlias = value;
		}

		public EvdeFen.Sql.SqlTable GetTable()
		{
			EvdeFen.Sql.SqlTable value = this.table;
			return value;
		}

		public void SetTable(EvdeFen.Sql.SqlTable value)
		{
			this.table = value;
		}

		private string columnName;

		private string tableAlias;

		/// <summary>
		/// comparison starts as NONE and stays so until SetComparison is called; values starts as
		/// null.
		/// </summary>
		private EvdeFen.Sql.ComparisonType comparison = EvdeFen.Sql.ComparisonType.NONE;

		private EvdeFen.Sql.SqlTable table;

		private ItemList<string> values = null;
	}
}
