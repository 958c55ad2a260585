/*
 * Splits one SELECT into several queries, one for each value found in the WHERE clause for a
 * chosen column. RewriteQuery records the connection and target table, fills conditionsByAlias
 * from a clone of the query using CriteriaRewriter in collection mode, then calls the subclass
 * Initialize. Initialize runs before SplitQueries reads aliasColumns and limit. Each split query
 * is a clone with the column's criterion replaced. Both dictionaries are cleared after each call,
 * so Initialize must refill them every time.
 */
using System;
using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal abstract class QueryRewriterBase : SqlRewriterBase
	{
		public abstract void Initialize();

		/// <summary>
		/// Returns null when passthrough is enabled, when the statement is not a SELECT or when no
		/// split queries were produced; otherwise it returns the produced queries and empties the
		/// pending list.
		/// </summary>
		public SQLQuery[] RewriteQuery(DevOpsConnection cO, SQLQuery Q)
		{
			bool isTrue = cO.IsQueryPassthroughEnabled();
			SQLQuery[] result;
			if (isTrue)
			{
				result = null;
			}
			else
			{
				this.connection = cO;
				SqlParser sp = Q.GetQuery();
				SQLQuery[] array = null;
				bool isTrue2 = sp.GetStatementType() == StatementType.SELECT;
				if (isTrue2)
				{
					this.targetTable = sp.GetStatement().GetTableName().ToLower();
					// Conditions are gathered from a clone so that collection leaves the caller's
					// query untouched.
					this.CollectCriteria((SqlParser)sp.Clone());
					this.Initialize();
					this.SplitQueries(Q);
					bool isTrue3 = this.pendingQueries.GetCount() > 0;
					if (isTrue3)
					{
						array = (SQLQuery[])this.pendingQueries.ToTypedArray(typeof(SQLQuery));
						this.pendingQueries.Clear();
					}
					this.aliasColumns.Clear();
					this.conditionsByAlias.Clear();
				}
				result = array;
			}
			return result;
		}

		/// <summary>
		/// The alias columns of the target table are tried in order, and only the first one that
		/// yields values is used. For example, with columns {Area, State} and criteria listing two
		/// State values but none for Area, two queries are produced, each with the State criterion
		/// rewritten to one value. With limit &gt; 0 values are gathered through ColumnLister.T
		/// using that limit; otherwise ColumnLister.d is used.
		/// </summary>
		private void SplitQueries(SQLQuery be)
		{
			SqlParser query = be.GetQuery();
			bool isTrue = this.HasAliasColumns(this.targetTable);
			if (isTrue)
			{
				SqlConditionNode criteria = query.GetSelect().GetCriteria();
				bool isTrue2 = criteria != null;
				if (isTrue2)
				{
					string[] array = this.aliasColumns.P(this.targetTable);
					int num = 0;
					while (num < array.Length)
					{
						string name = array[num];
						ItemList<string> values = new ItemList<string>();
						bool isTrue3 = this.limit > 0;
						if (isTrue3)
						{
							ColumnLister.T(criteria, values, name, this.limit);
						}
						else
						{
							ColumnLister.d(criteria, values, name);
						}
						bool isTrue4 = values.GetCount() > 0;
						if (isTrue4)
						{
							ItemEnumerator<string> iterator = values.GetIterator();
							try
							{
								while (iterator.MoveNext())
								{
									string critsToChange = iterator.get_Current();
									try
									{
										CriteriaRewriter rewriter = new CriteriaRewriter(name, critsToChange, this.limit);
										// Each value gets its own clone, so rewriting one split
										// query does not change the original or the other splits.
										SqlParser sc = query.CloneInternal();
										rewriter.Modify(sc);
										this.pendingQueries.Add(new SQLQuery(sc, 1));
									}
									catch (Exception ex)
									{
										throw new DataAccessException("", StringUtil.LD(ex));
									}
								}
							}
							finally
							{
								bool flag = iterator != null;
								if (flag)
								{
									iterator.Dispose();
								}
							}
							break;
						}
						num++;
					}
				}
			}
		}

		private bool HasAliasColumns(string DispName)
		{
			return this.aliasColumns.ContainsKey(DispName);
		}

		private void CollectCriteria(SqlParser sp)
		{
			CriteriaRewriter rewriter = new CriteriaRewriter(this.conditionsByAlias);
			try
			{
				rewriter.Modify(sp);
			}
			catch (Exception ex)
			{
				throw new DataAccessException("", StringUtil.LD(ex));
			}
		}

		protected internal IDataConnection connection;

		protected internal CacheDictionary<string, string[]> aliasColumns = new CacheDictionary<string, string[]>();

		protected internal CacheDictionary<string, ColumnCondition> conditionsByAlias = new CacheDictionary<string, ColumnCondition>();

		/// <summary>
		/// Defaults to -1, which makes SplitQueries use ColumnLister.d and CriteriaRewriter use its
		/// single-literal form.
		/// </summary>
		protected internal int limit = -1;

		protected internal string targetTable;

		private ItemList<SQLQuery> pendingQueries = new ItemList<SQLQuery>();
	}
}
