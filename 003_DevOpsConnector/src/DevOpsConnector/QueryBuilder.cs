using EvdeFen.Semantic.Options;
using EvdeFen;
using System.Diagnostics.CodeAnalysis;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class QueryBuilder {
		public virtual bool AddFilter(EvdeFen.Sql.ComparisonType comparisonType, ColumnDescriptor column, ColumnDescriptor valueColumn, bool boolean) {
			return default(bool);
		}

		public virtual bool AddOrderBy(EvdeFen.Sql.SqlOrderSpec order) {
			return default(bool);
		}

		public virtual String Execute() {
			return default(String);
		}
	}
}
