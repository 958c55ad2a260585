using System;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// A saved query: its type (zr), whether it is hidden (zj), id (zf), name (zL) and SQL (zk).
	/// </summary>
	internal sealed class SavedQueryDefinition {
		private readonly StoredQuery query;

		internal SavedQueryDefinition(StoredQuery query) {
			this.query = query;
		}

		public string zr() {
			return SavedQueryTypes.o;
		}

		public bool zj() {
			return false;
		}

		public int zf() {
			return query.Id;
		}

		public string zL() {
			return query.Name;
		}

		public string zk() {
			return query.Sql;
		}
	}
}
