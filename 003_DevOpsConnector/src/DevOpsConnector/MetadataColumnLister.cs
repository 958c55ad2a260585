using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Lists columns from the service's $metadata: P reads the document and hands each entity set
	/// with its entity type to ApplyEntityMapping, which writes one column row per property of the
	/// type (for the table the request names, or every table) with its OLAP tags.
	/// </summary>
	internal class MetadataColumnLister : RequestHandlerBase {
		protected internal virtual void ApplyEntityMapping(MetadataSchema schema, IRequestContext context, string tableName, EntityTypeEntry entity, SchemaGroup group, TableEntry table, string ns) {
			string wanted = dcn.Dz("tablename");
			if (!StringUtil.QL(wanted) && !StringUtil.yr(wanted, tableName)) {
				return;
			}
			foreach (ColumnMapping column in entity.Properties) {
				context.gl("TableName", tableName);
				context.gl("BaseSchemaName", dcr.GetSchemaName());
				context.gl("BaseCatalogName", dcr.GetCatalogName());
				context.gl("ColumnName", column.j);
				context.gl("DataTypeName", TypeNameMapper.T(column.U));
				context.gl("IsKey", column.E ? "true" : "false");
				context.gl("IsReadOnly", "true");
				context.gl("other:internalname", column.j);
				context.gl("other:internaldatatype", column.W);
				AddOlapMetadata(column);
				context.Dj();
			}
		}

		protected internal virtual void AddOlapMetadata(ColumnMapping column) {
		}

		/// <summary>
		/// The metadata pass: reads $metadata at the request's url and maps each entity set (and
		/// singleton) whose entity type it describes.
		/// </summary>
		protected internal void P(IRequestContext context) {
			MetadataSchema schema = Z(context, dcn);
			foreach (SchemaGroup group in schema.dfy) {
				foreach (TableEntry table in group.P) {
					if (table.T != null) {
						ApplyEntityMapping(schema, context, table.Q, table.T, group, table, group.Namespace);
					}
				}
			}
		}
	}
}
