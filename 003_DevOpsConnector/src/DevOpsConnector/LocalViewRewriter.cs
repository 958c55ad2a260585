/*
 * Walks a parsed SQL statement and passes every plain table through each registered view store,
 * which may swap a view name for a nested query built from the view's definition. In substitution
 * mode the rewritten tables and columns go back into the tree. In detection mode the tables stay
 * unchanged and only whether a view was found is recorded for WasRewritten.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
	internal sealed class LocalViewRewriter:SqlModifier
	{
		private ItemList<LocalViewStore> viewStores;

		private bool changed = false;

		private bool useLocalViews = false;

		private bool containsViews = false;

		private bool createNestedTables = false;

		public LocalViewRewriter(bool useLocalViews, bool createLocalView)
		{
			this.useLocalViews = useLocalViews;
			this.createNestedTables = createLocalView;
		}


		public bool Rewrite(ItemList<LocalViewStore> list, SqlParser query)
		{
			viewStores = list;
			changed = false;
			Modify(query);
			return changed;
		}

		public bool WasRewritten()
		{
			return this.containsViews;
		}

		protected override SqlTable Visit(SqlTable table)
		{
			if (!table.IsNestedJoinTable() && !table.IsNestedQueryTable())
			{
				SqlTable viewTable = table;
				// Stores are applied in list order, each receiving the previous store's output, so
				// a later store sees any nested table an earlier store produced.
				using (ItemEnumerator<LocalViewStore> i = viewStores.GetIterator())
				{
					while (i.MoveNext())
					{
						LocalViewStore group = i.Current;
						viewTable = group.RewriteTable(viewTable, this.createNestedTables);
					}
				}

				if (viewTable != table)
				{
					this.changed = true;
				}

				// Detection mode: the original table stays in the query and containsViews takes
				// the running result.
				if (this.useLocalViews)
				{
					this.containsViews = changed;
					return table;
				}

				return viewTable;
			}

			return base.Visit(table);
		}

		protected override SqlColumn Visit(SqlColumn column)
		{
			if (column is SqlGeneralColumn)
			{
				SqlTable columnTable = null;
				if (column.GetTable() == null)
				{
					columnTable = _statement.GetTable();
				}
				else
				{
					columnTable = column.GetTable();
				}

				if (columnTable != null)
				{
					SqlTable viewTable = columnTable;
					using (ItemEnumerator<LocalViewStore> i = viewStores.GetIterator())
					{
						while (i.MoveNext())
						{
							LocalViewStore group = i.Current;
							columnTable = group.RewriteTable(columnTable, this.createNestedTables);
						}
					}

					// A column bound to a view is rebound to a bare table carrying only the nested
					// table's alias, so it resolves against the nested query rather than against
					// the view name.
					if (viewTable != columnTable && columnTable.IsNestedQueryTable())
					{
						if (column is SqlWildcardColumn)
						{
							return new SqlWildcardColumn(new SqlTable(columnTable.GetAlias()));
						}

						return new SqlGeneralColumn(new SqlTable(columnTable.GetAlias()), column.GetColumnName(), column.GetAlias(), column.GetValueExpr(), column.HasAlias());
					}
				}
			}

			return base.Visit(column);
		}
	}
}
