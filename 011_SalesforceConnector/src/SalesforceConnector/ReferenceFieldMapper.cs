/*
 * Lists the targets of polymorphic reference columns. It uses the objectName input, or each table
 * the connection returns when that input is empty, and loads that table's metadata. Every column
 * flagged IsPolymorphic then yields rows that pair it with a referenced table's Id column. Each
 * row also carries key names built by TypeMapper, the sf_type and the relationshipName.
 */
using EvdeFen.Sql;

namespace SalesforceConnector
{
	internal class ReferenceFieldMapper : SalesforceStatementProcessor, ICommand
	{
		public virtual void Execute(CommandContext proc)
		{
			Initialize(proc);
			string objectName = proc.GetInput("objectName");
			if (StringUtil.IsNullOrEmpty(objectName))
			{
				EvdeFen.Sql.TableInfo[] tables;
				try
				{
					tables = Connection.GetTables(null, null, null);
					EvdeFen.Sql.TableInfo[] tableInfos = tables;
					for (int index = 0; index < tableInfos.Length; index++)
					{
						EvdeFen.Sql.TableInfo tableInfo = tableInfos[index];
						WriteReferences(proc, tableInfo.GetTableName());
					}
				}
				catch (System.Exception)
				{
					// Any failure while listing tables or writing their references, including one
					// from WriteReferences, ends here. The caught exception is not passed into the
					// ApiException.
					throw new ApiException("", "Failed to retrieve tables!");
				}
			}
			else
			{
				WriteReferences(proc, objectName);
			}
		}

		private void WriteReferences(CommandContext context, string tableName)
		{
			TableMetadata metadata = ConnectionStringParser2.V(context, tableName);
			EvdeFen.Sql.ColumnInfo[] columns = metadata.g();
			int length = columns.Length;
			for (int index = 0; index < length; index++)
			{
				EvdeFen.Sql.ColumnInfo Column = columns[index];
				if (StringUtil.GetBoolean(Column.GetExtraInfo("IsPolymorphic"), false))
				{
					// get the list of referenced tables
					string[] referencedTables;
					referencedTables = StringUtil.dL(Column.GetExtraInfo("referenceto"), ",");
					string catalog, schema, columnName;
					catalog = Column.GetCatalogName();
					schema = Column.GetSchemaName();
					columnName = Column.GetColumnName();
					if (referencedTables.Length > 0)
					{
						// Each entry in referencedTables yields its own row, so a column referring
						// to three tables produces three rows sharing TableName and ColumnName.
						foreach (string referenceTo in referencedTables)
						{
							context.AddColumn("TableName", tableName);
							context.AddColumn("ColumnName", columnName);
							context.AddColumn("PrimaryKeyName", TypeMapper.k(catalog, schema, referenceTo, "Id"));
							context.AddColumn("ForeignKeyName", TypeMapper.f(Column, catalog, schema, referenceTo, "Id"));
							context.AddColumn("ReferencedColumnName", "Id");
							context.AddColumn("ReferencedTableName", referenceTo);
							context.AddColumn("SalesforceType", Column.GetExtraInfo("sf_type"));
							context.AddColumn("RelationshipName", Column.GetExtraInfo("relationshipName"));
							context.EndRow();
						}
					}
				}
			}
		}
		public virtual string GetName2()
		{
			string ctc;
			ctc = null;
			return ctc;
		}
	}
}
