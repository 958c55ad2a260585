/*
 * Builds a MetaInfo description for a statement's result columns. The reader wraps a
 * MetaInfoEngine, either supplied or built from a connection and statement. GetMetaInfos hands
 * every column of the engine's statement to engine.O together with one shared ColumnMetaCollector,
 * then returns what that collector accumulated. GetMetaInfo does the same for a single column and
 * keeps only the first entry, or null. The collector numbers entries by their position in its list
 * and fills in table and column aliases, falling back to names from the ColumnInfo.
 */
namespace ProviderMetadata {
	internal sealed class ProcedureMetaReader {
		private MetaInfoEngine engine;

		public ProcedureMetaReader(MetaInfoEngine engine) {
			this.engine = engine;
		}

		public ProcedureMetaReader(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.SqlStatement statement) {
			engine = new MetaInfoEngine(connection, statement);
		}

		public EvdeFen.Sql.SqlStatement GetStatement() {
			EvdeFen.Sql.SqlStatement result = engine.c();
			return result;
		}

		public ExpressionList<EvdeFen.Sql.MetaInfo> GetMetaInfos() {
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = GetStatement().GetColumns();
			ColumnMetaCollector collector = new ColumnMetaCollector();
			for (int i = 0; i < columns.Size(); i++) {
				engine.O(columns.Get(i), collector);
			}
			ExpressionList<EvdeFen.Sql.MetaInfo> result = collector.Results;
			return result;
		}

		public EvdeFen.Sql.MetaInfo GetMetaInfo(EvdeFen.Sql.SqlColumn column) {
			ColumnMetaCollector collector = new ColumnMetaCollector();
			engine.O(column, collector);
			EvdeFen.Sql.MetaInfo result = ((collector.Results.Tr() > 0) ? (collector.Results.jC(0)) : (null));
			return result;
		}

		internal sealed class ColumnMetaCollector : MetaCollectorBase {
			public readonly ExpressionList<EvdeFen.Sql.MetaInfo> Results = new ExpressionList<EvdeFen.Sql.MetaInfo>();

			/// <summary>
			/// Each entry's index is Results.Tr() read before the Add, so entries carry consecutive
			/// positions in the order they are collected.
			/// </summary>
			public void CollectColumn(ProcedureMetaReader reader, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.SqlColumn column, EvdeFen.Sql.ColumnInfo info) {
				EvdeFen.Sql.MetaInfo metaInfo;
				// A wildcard column never gets its own column alias, so CreateMetaInfo takes the
				// column name from info; the table alias comes from the table argument only when
				// the column has a table of its own.
				if (column is EvdeFen.Sql.SqlWildcardColumn) {
					EvdeFen.Sql.SqlTable columnTable = column.GetTable();
					if (columnTable == null) {
						metaInfo = CreateMetaInfo(Results.Tr(), info, null, null);
					}
					else {
						metaInfo = CreateMetaInfo(Results.Tr(), info, table.GetAlias(), null);
					}
				}
				else if (column is EvdeFen.Sql.SqlGeneralColumn) {
					string tableAlias = null;
					if (table != null) {
						// When the table belongs to a nested join, the join's alias wins over the
						// table's own alias.
						tableAlias = table.GetNestedJoin() == null ? table.GetAlias() : table.GetNestedJoin().GetAlias();
					}
					metaInfo = CreateMetaInfo(Results.Tr(), info, tableAlias, column.GetAlias());
				}
				else {
					// Any other column kind keeps its column alias but gets no table alias, so the
					// table name from info is used instead.
					metaInfo = CreateMetaInfo(Results.Tr(), info, null, column.GetAlias());
				}
				Results.Add(metaInfo);
			}

			/// <summary>
			/// Does nothing, so a skipped column adds no entry and the next collected column takes
			/// the index it would have had.
			/// </summary>
			public void OnSkippedColumn(ProcedureMetaReader reader, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.SqlColumn column, DataAccessException error, bool[] handled) {
			}

			/// <summary>
			/// A null alias falls back to the underlying table or column name, while the real names
			/// are still passed separately, so the MetaInfo holds both; extra info is copied
			/// through CloneExtraInfo.
			/// </summary>
			private EvdeFen.Sql.MetaInfo CreateMetaInfo(int index, EvdeFen.Sql.ColumnInfo d, string tableAlias, string columnAlias) {
				if (tableAlias == null) {
					tableAlias = d.GetTableName();
				}
				if (columnAlias == null) {
					columnAlias = d.GetColumnName();
				}
				EvdeFen.Sql.MetaInfo result = new EvdeFen.Sql.MetaInfo(index, d.GetCatalogName(), d.GetSchemaName(), d.GetTableName(), tableAlias, d.GetColumnName(), columnAlias, d.GetDataType(), d.GetBinaryDataType(), d.GetColumnSize(), d.GetPrecision(), d.GetScale(), d.GetIsDbGenerated(), d.GetIsOwnedByDB(), d.GetIsHidden(), d.GetIsNullable(), d.GetIsReadonly(), d.GetIsKey(), d.GetIsAutoIncrement(), d.GetDescription(), d.GetReference(), EvdeFen.Sql.InfoUtilities.CloneExtraInfo(d));
				return result;
			}
		}
	}
}
