/*
 * Defines the contract for a source of user-defined views: listing names, describing view columns,
 * rewriting table references into view queries, and creating, altering or dropping views under a
 * schema that the data access layer sets.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
	abstract class LocalViewStore
	{
		public static readonly string TablesType = "TABLES";

		public static readonly string ViewsType = "VIEWS";

		public abstract void SetSchemaName(string schema);

		public abstract string[] GetNames(string type);

		public abstract ColumnInfo[] GetViewColumns(string catalog, string schema, string tableName);

		public abstract SqlTable RewriteTable(SqlTable table, bool createNestedTables);

		public abstract bool HasNoSource();

		public abstract bool CreateLocalView(string tableName, SqlQueryStatement viewQuery);

		public abstract bool AlterLocalView(string tableName, SqlQueryStatement viewQuery);

		public abstract bool DropLocalView(string tableName);
	}

}
