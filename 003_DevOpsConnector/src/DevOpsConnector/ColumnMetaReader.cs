/*
 * Builds column metadata for a SQL statement's select list. A StatementAnalyzer, either passed in
 * or built from a connection and a statement, gets a MetaInfoCollector for each column it visits.
 * The collector's VisitColumn turns each ColumnInfo it receives into a MetaInfo and appends it to
 * Results, so entries keep the order in which they were reported. Errors reported to the collector
 * are dropped.
 */
using EvdeFen.Sql;

namespace DevOpsConnector {
//
// NOTE: These classes should be visible only within the driver, 
//               it is not necessary to write comments for these classes
//
internal sealed class ColumnMetaReader {
	private StatementAnalyzer analyzer;
	public ColumnMetaReader(StatementAnalyzer analyzer) {
		this.analyzer = analyzer;
	}

	public ColumnMetaReader(EvdeFen.Sql.IDataConnection connection, SqlStatement statement) {
		this.analyzer = new StatementAnalyzer(connection, statement);
	}

	public SqlStatement GetStatement() {
		return this.analyzer.GetStatement();
	}

	/// <summary>
	/// One collector is shared by all the columns, so MetaInfo indexes run 0, 1, 2 and so on across
	/// the whole statement rather than starting again for each column.
	/// </summary>
	public ItemList<MetaInfo> GetColumnMetaInfos() {
		SqlCollection<SqlColumn> columns = GetStatement().GetColumns();
		MetaInfoCollector collector = new MetaInfoCollector();
		for (int i = 0; i < columns.Size(); i++) {
			this.analyzer.VisitColumn(columns.Get(i), collector);
		}
		ItemList<EvdeFen.Sql.MetaInfo> result = collector.Results;
		return result;
	}

	/// <summary>
	/// Returns the first collected entry, or null when nothing was collected for the column.
	/// </summary>
	public MetaInfo GetColumnMetaInfo(SqlColumn column) {
		MetaInfoCollector collector = new MetaInfoCollector();
		this.analyzer.VisitColumn(column, collector);
		return collector.Results.GetCount() > 0 ? collector.Results.ItemAt(0) : null;
	}

	internal sealed class MetaInfoCollector:ColumnVisitor {
		/// <summary>
		/// Each new entry takes its index from the current count here, so an entry's index always
		/// equals its position in the list.
		/// </summary>
		public readonly ItemList<MetaInfo> Results = new ItemList<MetaInfo>();

		public void VisitColumn(ColumnMetaReader reader, SqlTable table, SqlColumn column, EvdeFen.Sql.ColumnInfo info) {
			MetaInfo metaInfo;
			// A wildcard column keeps a null column alias, so CreateMetaInfo falls back to the
			// underlying column name. The visited table's alias is used only when the column
			// itself names a table.
			if (column is SqlWildcardColumn) {
				SqlTable columnTable = column.GetTable();
				if (columnTable == null) {
					metaInfo = CreateMetaInfo(Results.GetCount(), info, null, null);
				} else {
					metaInfo = CreateMetaInfo(Results.GetCount(), info, table.GetAlias(), null);
				}
			} else {
				if (column is SqlGeneralColumn) {
					string tableAlias = null;
					if (table != null) {
						// A table reached through a nested join reports the join's alias in place
						// of its own.
						tableAlias = table.GetNestedJoin() == null ? table.GetAlias() : table.GetNestedJoin().GetAlias();
					}
					metaInfo = CreateMetaInfo(Results.GetCount(), info, tableAlias, column.GetAlias());
				} else {
					metaInfo = CreateMetaInfo(Results.GetCount(), info, null, column.GetAlias());
				}
			}
			Results.Add(metaInfo);
		}

		/// <summary>
		/// Left empty, so a column that reports an error adds no entry and handled is not changed.
		/// </summary>
		public void VisitError(ColumnMetaReader reader, SqlTable table, SqlColumn column, DataAccessException error, bool[] handled) {
		}

		/// <summary>
		/// Null aliases fall back to the names in info. For example, column 'id' of table 'orders'
		/// with no aliases gets tableAlias 'orders' and columnAlias 'id'.
		/// </summary>
		private MetaInfo CreateMetaInfo(int index, EvdeFen.Sql.ColumnInfo info, string tableAlias, string columnAlias) {
			MetaInfo metaInfo;
			if (tableAlias == null) {
				tableAlias = info.GetTableName();
			}
			if (columnAlias == null) {
				columnAlias = info.GetColumnName();
			}
			metaInfo = new MetaInfo(index, info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), tableAlias, info.GetColumnName(), columnAlias, info.GetDataType(), info.GetBinaryDataType(), info.GetColumnSize(), info.GetPrecision(), info.GetScale(), info.GetIsDbGenerated(), info.GetIsOwnedByDB(), info.GetIsHidden(), info.GetIsNullable(), info.GetIsReadonly(), info.GetIsKey(), info.GetIsAutoIncrement(), info.GetDescription(), info.GetReference(), EvdeFen.Sql.InfoUtilities.CloneExtraInfo(info));
			return metaInfo;
		}
	}
}
}
