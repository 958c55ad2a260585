using System;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// A relationship: columns of one table (GetFromTable, GetFromColumns) that refer to columns of another (GetToTable, GetToColumns).
	/// </summary>
	internal sealed class TableRelationship {
		private readonly StoredRelationship relationship;
		private readonly DatabaseTable from;
		private readonly DatabaseTable to;

		internal TableRelationship(StoredRelationship relationship, DatabaseTable from, DatabaseTable to) {
			this.relationship = relationship;
			this.from = from;
			this.to = to;
		}

		/// <summary>Whether one side of the relationship is missing (a deleted table).</summary>
		public bool IsFromTableMissing() {
			return from == null;
		}

		public bool IsToTableMissing() {
			return to == null;
		}

		public DatabaseTable GetFromTable() {
			return from;
		}

		public DatabaseTable GetToTable() {
			return to;
		}

		public RtR<DatabaseColumn> GetFromColumns() {
			return Columns(from, relationship.FromColumns);
		}

		public RtR<DatabaseColumn> GetToColumns() {
			return Columns(to, relationship.ToColumns);
		}

		private static RtR<DatabaseColumn> Columns(DatabaseTable table, System.Collections.Generic.List<string> names) {
			RtR<DatabaseColumn> columns = new RtR<DatabaseColumn>();
			foreach (string name in names) {
				columns.Add(table.GetColumn(name));
			}
			return columns;
		}
	}
}
