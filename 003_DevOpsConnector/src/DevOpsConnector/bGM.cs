using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class bGM : RequestHandlerBase {
		protected internal virtual void ApplyEntityMapping(MetadataSchema schema, IRequestContext context, string tableName, bkc entity, SchemaGroup group, TableEntry table, string ns) {
		}

		protected internal virtual void AddOlapMetadata(ColumnMapping column) {
		}
		protected internal dynamic P(params object[] args) { throw new NotImplementedException("bGM.P"); }
	}
}
