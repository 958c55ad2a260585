using System;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// A saved query: its type (GetQueryType), whether it is hidden (IsHidden), id (GetId), name (GetName) and SQL (GetSql).
	/// </summary>
	internal sealed class SavedQueryDefinition {
		private readonly StoredQuery query;

		internal SavedQueryDefinition(StoredQuery query) {
			this.query = query;
		}

		public string GetQueryType() {
			return SavedQueryTypes.Select;
		}

		public bool IsHidden() {
			return false;
		}

		public int GetId() {
			return query.Id;
		}

		public string GetName() {
			return query.Name;
		}

		public string GetSql() {
			return query.Sql;
		}
	}
}
