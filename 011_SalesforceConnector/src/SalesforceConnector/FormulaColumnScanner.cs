/*
 * Lists formula columns with their formulas. It uses the table named by a TableName criterion in
 * the query, or every table in the connection's catalog and schema when none is given. For each
 * table it loads the metadata and emits one TableName, ColumnName and Formula row for each column
 * flagged calculated. Metadata is loaded while the connection's _skipformulafields property is
 * false, and the property is set back to true even when loading fails.
 */
using EvdeFen.Sql;

namespace SalesforceConnector
{
	internal class FormulaColumnScanner : ICommand
	{
		public virtual void Execute(CommandContext proc)
		{
			SqlParser query = (SqlParser)proc.GetObject("query");
			IAuditContext connection = (IAuditContext)proc.GetObject("connection");

			string tableName;
			tableName = ConnectionStringParser2.wn(query.GetSelect().GetCriteria(), "TableName");

			if (!(tableName == null))
			{
				ProcessTable(connection, proc, tableName);
			}
			else
			{
				TableCollection tables;
				tables = connection.D(connection.GetCatalogName(), connection.GetSchemaName(), null);
				EvdeFen.Sql.TableInfo[] tableInfos = tables.c();
				for (int index = 0; index < tableInfos.Length; index++)
				{
					TableInfo tableInfo = tableInfos[index];
					ProcessTable(connection, proc, tableInfo.GetTableName());
				}
			}
		}

		private static void ProcessTable(IAuditContext connection, CommandContext context, string tableName)
		{
			// The finally block leaves _skipformulafields true after each table, whatever it was
			// before the call.
			try
			{
				connection.SetConnectionProperty("_skipformulafields", "false");
				TableMetadata metadata;
				metadata = ConnectionStringParser2.V(context, tableName);
				WriteFormulaColumns(context, metadata);
			}
			finally
			{
				connection.SetConnectionProperty("_skipformulafields", "true");
			}
		}

		private static void WriteFormulaColumns(CommandContext context, TableMetadata metadata)
		{
			EvdeFen.Sql.ColumnInfo[] columns = metadata.g();
			for (int index = 0; index < columns.Length; index++)
			{
				EvdeFen.Sql.ColumnInfo column = columns[index];
				// A missing calculated flag counts as false, so such columns emit nothing.
				if (StringUtil.GetBoolean(column.GetExtraInfo("calculated"), false)) // if not a formula field, skip.
				{
					context.AddColumn("TableName", column.GetTableName());
					context.AddColumn("ColumnName", column.GetColumnName());
					context.AddColumn("Formula", column.GetExtraInfo("calculatedformula"));
					context.EndRow();
				}
			}
		}

		public virtual string GetName()
		{
			string csb = null;
			return csb;
		}
	}
}
