/*
 * Adds row filters to SELECT statements before they run through the wrapped data access.
 * ExecuteQuery either passes the statement straight through or calls RegisterQueryTables first.
 * That method collects every query statement, then calls ApplyTableFilter for each real table in
 * the FROM and JOIN lists. ApplyTableFilter records the equality conditions already in the WHERE
 * clause, asks CreateFilters for candidate relations, drops those whose column is already
 * constrained, and classifies the rest with GetFilterKind. NestedConditionInjector then ANDs a
 * subquery-based condition onto the statement for each chosen relation. The Conditions and
 * RowLimits dictionaries are instance state shared by these steps, so calls on one instance must
 * not overlap.
 */
using System;
using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal partial class FilteredDataAccess : ProxyIDataAccess
	{
		/// <summary>
		/// The connection is cast to DevOpsConnection, so this class only works with that
		/// connection type; the cast throws for any other.
		/// </summary>
		public FilteredDataAccess(IDataConnection Conn, IDataAccess DataAccess) : base(Conn, DataAccess)
		{
			this.Connection = (DevOpsConnection)Conn;
		}

		public override IResultSet ExecuteQuery(IDataStatement Statement, QueryParameterCollection Parameters, int QueryTimeout)
		{
			SQLQuery sqlQuery = Statement.GetQuery();
			// When ColumnLister.Qe returns true the statement runs as given; otherwise filters are
			// added to the parsed query first and the same Statement object is executed.
			bool flag = ColumnLister.Qe(this.Connection, Statement);
			IResultSet resultSet;
			if (flag)
			{
				resultSet = base.ExecuteQuery(Statement, Parameters, QueryTimeout);
			}
			else
			{
				this.RegisterQueryTables(sqlQuery);
				resultSet = base.ExecuteQuery(Statement, Parameters, QueryTimeout);
			}
			return resultSet;
		}

		public virtual void RegisterQueryTables(SQLQuery Query)
		{
			// Only SELECT statements are filtered; any other statement type returns without
			// changes.
			bool isTrue = Query.GetQuery().GetStatementType() == StatementType.SELECT;
			if (isTrue)
			{
				FilteredDataAccess.QueryStatementCollector collector = new FilteredDataAccess.QueryStatementCollector(Query.GetQuery());
				ItemList<SqlQueryStatement> statements = collector.CollectQueries();
				ItemEnumerator<SqlQueryStatement> iterator = statements.GetIterator();
				try
				{
					while (iterator.MoveNext())
					{
						SqlQueryStatement sqlQueryStatement = iterator.get_Current();
						// Conditions is reset for each query statement, so conditions recorded for
						// an outer query do not affect filter selection for a nested one.
						this.Conditions = new CacheDictionary<string, ColumnCondition>();
						bool isFalse = sqlQueryStatement.GetTable() == null;
						if (!isFalse)
						{
							// Tables that are themselves subqueries are skipped here; their inner
							// statements appear separately in the collected list.
							bool isFalse2 = !sqlQueryStatement.GetTable().IsNestedQueryTable();
							if (isFalse2)
							{
								this.ApplyTableFilter(sqlQueryStatement, sqlQueryStatement.GetTable().GetName(), sqlQueryStatement.GetTable().GetAlias());
							}
							SqlCollectionEnum<SqlJoin> enumerator = sqlQueryStatement.GetJoins().GetEnumerator();
							try
							{
								while (enumerator.MoveNext())
								{
									SqlJoin sqlJoin = enumerator.Current;
									bool isFalse3 = !sqlJoin.GetTable().IsNestedQueryTable();
									if (isFalse3)
									{
										this.ApplyTableFilter(sqlQueryStatement, sqlJoin.GetTable().GetName(), sqlJoin.GetTable().GetAlias());
									}
								}
							}
							finally
							{
								bool isFalse4 = !(enumerator != null);
								if (!isFalse4)
								{
									enumerator.Dispose();
								}
							}
						}
					}
				}
				finally
				{
					bool isFalse5 = !(iterator != null);
					if (!isFalse5)
					{
						iterator.Dispose();
					}
				}
				// Both dictionaries are replaced once all statements are done. RowLimits therefore
				// starts empty on the next call, which leaves SelectFilters at its default limit
				// of 1 unless something refills RowLimits between calls.
				this.Conditions = new CacheDictionary<string, ColumnCondition>();
				this.RowLimits = new CacheDictionary<string, int>();
			}
		}

		public virtual void ApplyTableFilter(SqlQueryStatement Stmt, string DisplayName, string Alias)
		{
			// Conditions must be collected before SelectFilters runs, because HasCondition reads
			// them to decide which relations are already constrained.
			bool isFalse = Stmt.GetCriteria() == null;
			if (!isFalse)
			{
				this.CollectConditions(Stmt.GetCriteria(), Alias);
			}
			ItemList<FilteredDataAccess.RelationInfo> filters = this.GetFilters(DisplayName, Alias);
			// With the base CreateFilters returning null, nothing past this check runs unless a
			// subclass supplies relations.
			bool isFalse2 = filters == null || !(filters.GetCount() > 0);
			if (!isFalse2)
			{
				filters = this.SelectFilters(DisplayName, Alias, filters);
				int num = 0;
				ItemList<FilteredDataAccess.RelationInfo> selected = new ItemList<FilteredDataAccess.RelationInfo>();
				ItemEnumerator<FilteredDataAccess.RelationInfo> iterator = filters.GetIterator();
				try
				{
					while (iterator.MoveNext())
					{
						FilteredDataAccess.RelationInfo relation = iterator.get_Current();
						FilteredDataAccess.FilterKind kind = FilteredDataAccess.GetFilterKind(relation, this.Connection);
						relation.Kind = kind;
						// Only the first IN-type relation is kept; later IN relations are counted
						// and dropped. Relations of kind Pass are dropped, and every other kind is
						// kept.
						bool isTrue = kind == FilteredDataAccess.FilterKind.MultipleFilterStaticRSIn || kind == FilteredDataAccess.FilterKind.MultipleFilterDynamicRSIn;
						if (isTrue)
						{
							bool isTrue2 = num == 0;
							if (isTrue2)
							{
								selected.Add(relation);
							}
							num++;
						}
						else
						{
							bool isTrue3 = kind != FilteredDataAccess.FilterKind.Pass;
							if (isTrue3)
							{
								selected.Add(relation);
							}
						}
					}
				}
				finally
				{
					bool isFalse3 = !(iterator != null);
					if (!isFalse3)
					{
						iterator.Dispose();
					}
				}
				iterator = selected.GetIterator();
				try
				{
					while (iterator.MoveNext())
					{
						FilteredDataAccess.RelationInfo relation2 = iterator.get_Current();
						// For relations with ColumnNames, the WHERE text is rebuilt from the
						// statement's own criteria on those columns. This replaces any WhereClause
						// given at construction, but only when some criteria matched.
						bool isTrue4 = relation2.ColumnNames.Length > 0;
						if (isTrue4)
						{
							string text = this.BuildColumnCriteria(Stmt.GetCriteria(), relation2.ColumnNames);
							bool flag = !StringUtil.QL(text);
							if (flag)
							{
								relation2.WhereClause = "WHERE " + text;
							}
						}
						// A new injector is created for each relation because it keeps per-run
						// state such as whether it has already injected into a statement.
						new FilteredDataAccess.NestedConditionInjector(this.Connection, DisplayName, Alias, relation2).Run(Stmt);
					}
				}
				finally
				{
					bool isFalse4 = !(iterator != null);
					if (!isFalse4)
					{
						iterator.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Builds SQL text from the parts of Exp that compare one of the IDs columns with a literal
		/// value. Only AND nodes are descended, so an OR node or any other shape yields empty text.
		/// For example, State = 'Active' AND Id &gt; 5 with IDs {State} keeps only the State
		/// comparison, because the right branch produces nothing and the left text is used alone.
		/// </summary>
		private string BuildColumnCriteria(SqlExpression Exp, string[] IDs)
		{
			SqlTextBuilder builder = new SqlTextBuilder();
			bool flag = Exp is SqlCondition && ((SqlCondition)Exp).GetLogicOp() == SqlLogicalOperator.And;
			if (flag)
			{
				SqlCondition sqlCondition = (SqlCondition)Exp;
				string text = this.BuildColumnCriteria(sqlCondition.GetLeft(), IDs);
				string text2 = this.BuildColumnCriteria(sqlCondition.GetRight(), IDs);
				bool flag2 = !StringUtil.QL(text) && !StringUtil.QL(text2);
				if (flag2)
				{
					builder.Uj("(").Uj(text).Uj(" ").Uj(sqlCondition.GetLogicOp()).Uj(" ").Uj(text2)
						.Uj(")");
				}
				else
				{
					bool flag3 = !StringUtil.QL(text);
					if (flag3)
					{
						builder.Uj(text);
					}
					else
					{
						builder.Uj(text2);
					}
				}
			}
			else
			{
				bool flag4 = Exp is SqlCriteria;
				if (flag4)
				{
					SqlCriteria sqlCriteria = (SqlCriteria)Exp;
					foreach (string text3 in IDs)
					{
						// The column may be on either side; the literal is quoted and escaped, and
						// its original side is kept in the output text.
						bool flag5 = sqlCriteria.GetLeft() is SqlGeneralColumn && StringUtil.yr(((SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName(), text3) && sqlCriteria.GetRight() is SqlValueExpression;
						if (flag5)
						{
							builder.Uj(((SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName()).Uj(" ").Uj(sqlCriteria.GetOperatorAsString()).Uj(" '")
								.Uj(FilteredDataAccess.EscapeLiteral(((SqlValueExpression)sqlCriteria.GetRight()).GetParameterValue()))
								.Uj("'");
						}
						else
						{
							bool flag6 = sqlCriteria.GetRight() is SqlGeneralColumn && StringUtil.yr(((SqlGeneralColumn)sqlCriteria.GetRight()).GetColumnName(), text3) && sqlCriteria.GetLeft() is SqlValueExpression;
							if (flag6)
							{
								builder.Uj("'").Uj(FilteredDataAccess.EscapeLiteral(((SqlValueExpression)sqlCriteria.GetLeft()).GetParameterValue())).Uj("' ").Uj(sqlCriteria.GetOperatorAsString())
									.Uj(" ")
									.Uj(((SqlGeneralColumn)sqlCriteria.GetRight()).GetColumnName());
							}
						}
					}
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Doubles single quotes in string values so they can sit inside '...' literals, for
		/// example O'Neil becomes O''Neil. Non-string values are returned unchanged.
		/// </summary>
		private static object EscapeLiteral(object value)
		{
			string text = value as string;
			return (text == null) ? value : text.Replace("'", "''");
		}

		/// <summary>
		/// Walks the condition tree and records each equality or IN comparison between a column and
		/// a value that evaluates to non-null. When SkipNonAndConditions is set, OR branches are
		/// not entered. NOT nodes are unwrapped and their inner condition is walked. The return
		/// value is always false.
		/// </summary>
		public virtual bool CollectConditions(SqlExpression Exp, string DisplayName)
		{
			bool flag = Exp is SqlCondition;
			if (flag)
			{
				SqlCondition sqlCondition = (SqlCondition)Exp;
				bool flag2 = !this.SkipNonAndConditions || sqlCondition.GetLogicOp() == SqlLogicalOperator.And;
				if (flag2)
				{
					this.CollectConditions(sqlCondition.GetLeft(), DisplayName);
					this.CollectConditions(sqlCondition.GetRight(), DisplayName);
				}
			}
			else
			{
				bool flag3 = Exp is SqlConditionNot;
				if (flag3)
				{
					return this.CollectConditions(((SqlConditionNot)Exp).GetCondition(), DisplayName);
				}
				bool flag4 = Exp is SqlCriteria;
				if (flag4)
				{
					SqlCriteria sqlCriteria = (SqlCriteria)Exp;
					ComparisonType @operator = sqlCriteria.GetOperator();
					bool flag5 = this.IsEqualityOperator(@operator);
					if (flag5)
					{
						SqlGeneralColumn sqlGeneralColumn = null;
						SqlExpression sqlExpression = null;
						bool flag6 = sqlCriteria.GetLeft() is SqlGeneralColumn;
						if (flag6)
						{
							sqlGeneralColumn = (SqlGeneralColumn)sqlCriteria.GetLeft();
							sqlExpression = sqlCriteria.GetRight();
						}
						else
						{
							bool flag7 = sqlCriteria.GetRight() is SqlGeneralColumn;
							if (flag7)
							{
								sqlGeneralColumn = (SqlGeneralColumn)sqlCriteria.GetRight();
								sqlExpression = sqlCriteria.GetLeft();
							}
						}
						bool flag8 = sqlGeneralColumn != null && sqlExpression != null && sqlExpression.Evaluate() != null;
						if (flag8)
						{
							SqlTable table = sqlGeneralColumn.GetTable();
							ColumnCondition condition = new ColumnCondition();
							condition.O(sqlGeneralColumn.GetColumnName());
							condition.a(sqlExpression.Evaluate().GetValueAsString(null));
							condition.n(table);
							condition.c(@operator);
							bool flag9 = table != null;
							if (flag9)
							{
								// When the column belongs to a table, the key is qualified by a
								// name derived from the table alias, the table name and the passed
								// name. Columns without a table are keyed by the lowercased column
								// name alone.
								DisplayName = StringUtil.yG(StringUtil.yG(table.GetAlias(), table.GetName()), DisplayName);
								this.Conditions.c(this.MakeKey(DisplayName, condition.b()), condition);
							}
							else
							{
								this.Conditions.c(condition.b().ToLower(), condition);
							}
						}
					}
				}
			}
			return false;
		}

		public virtual bool IsEqualityOperator(ComparisonType Op)
		{
			return Op == ComparisonType.EQUAL || Op == ComparisonType.IN;
		}

		/// <summary>
		/// Builds the lookup key as alias.column, or the bare column name when the alias check
		/// fails. The result passes through StringUtil.Tj, and HasCondition must build its keys the
		/// same way to find entries.
		/// </summary>
		protected internal virtual string MakeKey(string TableAlias, string ColumnName)
		{
			ColumnName = StringUtil.yG(ColumnName, "");
			return StringUtil.Tj(StringUtil.QL(TableAlias) ? ColumnName : (TableAlias + "." + ColumnName));
		}

		/// <summary>
		/// Looks first under the alias-qualified key and then under the bare column key, so
		/// conditions recorded without a table are still found. A found condition then also has to
		/// pass the check against its S() value and that value's alias.
		/// </summary>
		protected internal bool HasCondition(string TableAlias, string ColumnName)
		{
			ColumnName = StringUtil.yG(ColumnName, "").ToLower();
			ColumnCondition condition = this.Conditions.P(this.MakeKey(TableAlias, ColumnName));
			bool flag = condition == null;
			if (flag)
			{
				condition = this.Conditions.P(ColumnName);
			}
			bool flag2 = condition == null;
			bool result;
			if (flag2)
			{
				result = false;
			}
			else
			{
				result = (condition.S() == null || StringUtil.yr(condition.S().GetAlias(), TableAlias));
			}
			return result;
		}

		public virtual ItemList<FilteredDataAccess.RelationInfo> GetFilters(string DisplayName, string TableAlias)
		{
			return this.CreateFilters(DisplayName);
		}

		/// <summary>
		/// Extension point: the base version returns null, which makes ApplyTableFilter add no
		/// filters.
		/// </summary>
		public virtual ItemList<FilteredDataAccess.RelationInfo> CreateFilters(string DisplayName)
		{
			return null;
		}

		/// <summary>
		/// The checks run in a fixed order and the first match wins: the TableName check, then a
		/// non-empty connection property, then a non-empty ValueList, then the SubqueryColumn
		/// check, and otherwise Pass. A relation with both a ValueList and a SubqueryColumn is
		/// therefore classified as static IN.
		/// </summary>
		private static FilteredDataAccess.FilterKind GetFilterKind(FilteredDataAccess.RelationInfo QMF, DevOpsConnection Conn)
		{
			bool flag = StringUtil.QL(QMF.TableName);
			FilteredDataAccess.FilterKind result;
			if (flag)
			{
				result = FilteredDataAccess.FilterKind.MultipleFilterStaticRSOnlyCriteria;
			}
			else
			{
				bool flag2 = QMF.ConnectionPropertyName != null && !StringUtil.QL(Conn.GetConnectionProperty(QMF.ConnectionPropertyName));
				if (flag2)
				{
					result = FilteredDataAccess.FilterKind.MultipleFilterDynamicRSOnlyCriteria;
				}
				else
				{
					bool flag3 = QMF.ValueList != null && QMF.ValueList.Length > 0;
					if (flag3)
					{
						result = FilteredDataAccess.FilterKind.MultipleFilterStaticRSIn;
					}
					else
					{
						bool flag4 = !StringUtil.QL(QMF.SubqueryColumn);
						if (flag4)
						{
							result = FilteredDataAccess.FilterKind.MultipleFilterDynamicRSIn;
						}
						else
						{
							result = FilteredDataAccess.FilterKind.Pass;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns only relations whose alias column is not yet constrained, up to the table's
		/// limit from RowLimits (default 1). The first pass counts relations that are already
		/// constrained, and that count uses up the limit. With limit 1 and one constrained relation
		/// nothing is returned. With limit 2 and three unconstrained relations, the first two are
		/// returned.
		/// </summary>
		private ItemList<FilteredDataAccess.RelationInfo> SelectFilters(string DisplayName, string a, ItemList<FilteredDataAccess.RelationInfo> ic)
		{
			ItemList<FilteredDataAccess.RelationInfo> selected = new ItemList<FilteredDataAccess.RelationInfo>();
			int num = 0;
			int num2 = (int)(this.RowLimits.ContainsKey(DisplayName.ToLower()) ? this.RowLimits.P(DisplayName.ToLower()) : 1);
			ItemEnumerator<FilteredDataAccess.RelationInfo> iterator = ic.GetIterator();
			try
			{
				while (iterator.MoveNext())
				{
					FilteredDataAccess.RelationInfo qmf = iterator.get_Current();
					bool flag = this.HasCondition(a, qmf.Alias);
					if (flag)
					{
						num++;
					}
				}
			}
			finally
			{
				bool flag2 = !(iterator != null);
				if (!flag2)
				{
					iterator.Dispose();
				}
			}
			iterator = ic.GetIterator();
			try
			{
				while (iterator.MoveNext())
				{
					FilteredDataAccess.RelationInfo qmf2 = iterator.get_Current();
					bool flag3 = !this.HasCondition(a, qmf2.Alias) && num < num2;
					if (flag3)
					{
						selected.Add(qmf2);
						num++;
					}
				}
			}
			finally
			{
				bool flag4 = !(iterator != null);
				if (!flag4)
				{
					iterator.Dispose();
				}
			}
			return selected;
		}

		protected internal DevOpsConnection Connection;

		protected internal CacheDictionary<string, ColumnCondition> Conditions = new CacheDictionary<string, ColumnCondition>();

		protected internal CacheDictionary<string, int> RowLimits = new CacheDictionary<string, int>();

		/// <summary>
		/// When true, CollectConditions does not enter branches joined by operators other than AND.
		/// </summary>
		public bool SkipNonAndConditions;

		/// <summary>
		/// Describes one candidate filter. The constructor maps its first argument to Alias, its
		/// second to TableName and its third to SubqueryColumn. Kind is filled in by
		/// ApplyTableFilter before injection.
		/// </summary>
		public sealed class RelationInfo
		{
			public RelationInfo(string NonQueryTableName, string NonQueryColumnName, string RSColumnName) : this(NonQueryTableName, NonQueryColumnName, RSColumnName, null, null)
			{
			}

			public RelationInfo(string NonQueryTableName, string NonQueryColumnName, string RSColumnName, string ConnectionProperty, string OriginalFilter)
			{
				this.Alias = NonQueryTableName;
				this.TableName = NonQueryColumnName;
				this.SubqueryColumn = RSColumnName;
				this.ConnectionPropertyName = ConnectionProperty;
				this.WhereClause = OriginalFilter;
			}

			public string Alias;

			public string TableName;

			public string SubqueryColumn;

			public string ConnectionPropertyName;

			public string WhereClause;

			public string[] ValueList;

			/// <summary>
			/// Starts empty, so BuildColumnCriteria is skipped unless columns are assigned.
			/// </summary>
			public string[] ColumnNames = new string[0];

			public FilteredDataAccess.FilterKind Kind;
		}

		/// <summary>
		/// Walks a statement tree and ANDs one generated condition into the WHERE clause of the
		/// first statement whose visited tables include the target name and alias. The generated
		/// subquery is added to excludedStatements so the walker does not inject into it again.
		/// </summary>
		private sealed class NestedConditionInjector : SqlModifier
		{
			public NestedConditionInjector(DevOpsConnection Conn, string RSTableName, string RSTableAlias, FilteredDataAccess.RelationInfo QMF)
			{
				this.connection = Conn;
				this.tableName = RSTableName;
				this.tableAlias = RSTableAlias;
				this.relation = QMF;
			}

			public void Run(SqlStatement SqlQueryStmt)
			{
				try
				{
					this.Modify(SqlQueryStmt);
				}
				catch (Exception ex)
				{
					throw new DataAccessException("", StringUtil.LD(ex));
				}
			}

			/// <summary>
			/// Per-statement state is reset at each statement entry. A statement is skipped when
			/// the previous table visited was a nested query, which makes skipNext true, or when it
			/// is the injected subquery.
			/// </summary>
			protected override bool Modify(SqlStatement Node)
			{
				bool result;
				bool flag = this.skipNext;
				if (flag)
				{
					this.skipNext = false;
					result = false;
				}
				else
				{
					this.injected = false;
					this.visitedTables = new ItemList<SqlTable>();
					bool flag2 = this.excludedStatements.Contains(Node);
					if (flag2)
					{
						result = false;
					}
					else
					{
						result = base.Modify(Node);
					}
				}
				return result;
			}

			protected override SqlTable Visit(SqlTable NodeIn)
			{
				this.skipNext = NodeIn.IsNestedQueryTable();
				bool flag = !this.skipNext;
				if (flag)
				{
					this.visitedTables.Add(NodeIn);
				}
				return base.Visit(NodeIn);
			}

			protected override SqlConditionNode Visit(SqlConditionNode CriteriaIn)
			{
				// Injection happens at most once per statement and only while the WHERE clause is
				// being visited. A missing WHERE clause is replaced by the new condition, and an
				// existing one becomes (existing AND new).
				bool flag = this._clause == CLAUSE_TYPE.CRITERIA && !this.injected;
				if (flag)
				{
					bool flag2 = this.MatchesTargetTable();
					if (flag2)
					{
						this.injected = true;
						SqlConditionNode sqlConditionNode = this.BuildCondition();
						bool flag3 = sqlConditionNode is SqlConditionInSelect;
						if (flag3)
						{
							this.excludedStatements.Add(((SqlConditionInSelect)sqlConditionNode).GetRightQuery());
						}
						CriteriaIn = ((CriteriaIn == null) ? sqlConditionNode : new SqlCondition(CriteriaIn, SqlLogicalOperator.And, sqlConditionNode));
					}
				}
				return base.Visit(CriteriaIn);
			}

			private bool MatchesTargetTable()
			{
				bool flag = false;
				ItemEnumerator<SqlTable> iterator = this.visitedTables.GetIterator();
				try
				{
					while (iterator.MoveNext())
					{
						SqlTable sqlTable = iterator.get_Current();
						flag = (flag || (StringUtil.yr(sqlTable.GetName(), this.tableName) && StringUtil.yr(sqlTable.GetAlias(), this.tableAlias)));
					}
				}
				finally
				{
					bool flag2 = !(iterator != null);
					if (!flag2)
					{
						iterator.Dispose();
					}
				}
				return flag;
			}

			/// <summary>
			/// Builds a full SELECT over the target table whose WHERE clause has the required
			/// shape, parses it, resolves aliases against the connection's metadata and returns
			/// only its criteria. For static IN with ValueList {a, b} and no alias, the text is
			/// Select * From [T] WHERE [T].[col] IN ('a','b') once the placeholders are filled.
			/// </summary>
			private SqlConditionNode BuildCondition()
			{
				SqlTextBuilder builder = new SqlTextBuilder();
				// Placeholders below are filled by StringUtil.GI: {0} target alias, {1} relation
				// column, {2} source table, {3} subquery column, {4} WHERE text; {0} falls back to the
				// target table name when there is no alias.
				string text = StringUtil.QL(this.tableAlias) ? ("[" + this.tableName + "]") : ("[" + this.tableName + "] AS [" + this.tableAlias + "]");
				bool flag = this.relation.Kind == FilteredDataAccess.FilterKind.MultipleFilterStaticRSOnlyCriteria;
				if (flag)
				{
					builder.Uj("Select * From ").Uj(text).Uj(" {4}");
				}
				else
				{
					bool flag2 = this.relation.Kind == FilteredDataAccess.FilterKind.MultipleFilterDynamicRSOnlyCriteria;
					if (flag2)
					{
						builder.Uj("Select * From ").Uj(text).Uj(" WHERE [{0}].[{1}] = '").Uj(FilteredDataAccess.EscapeLiteral(this.connection.GetConnectionProperty(this.relation.ConnectionPropertyName)))
							.Uj("'");
					}
					else
					{
						bool flag3 = this.relation.Kind == FilteredDataAccess.FilterKind.MultipleFilterStaticRSIn;
						if (flag3)
						{
							builder.Uj("Select * From ").Uj(text).Uj(" WHERE [{0}].[{1}] IN (");
							for (int i = 0; i < this.relation.ValueList.Length; i++)
							{
								builder.Uj((i == 0) ? "" : ",").Uj("'").Uj(FilteredDataAccess.EscapeLiteral(this.relation.ValueList[i])).Uj("'");
							}
							builder.Uj(")");
						}
						else
						{
							bool flag4 = this.relation.Kind == FilteredDataAccess.FilterKind.MultipleFilterDynamicRSIn;
							if (flag4)
							{
								builder.Uj("Select * From ").Uj(text).Uj(" WHERE [{0}].[{1}] IN (SELECT [{2}].[{3}] FROM [{2}] {4})");
							}
						}
					}
				}
				string sql = StringUtil.GI(builder.ToString(), new string[]
				{
					StringUtil.QL(this.tableAlias) ? this.tableName : this.tableAlias,
					this.relation.Alias,
					this.relation.TableName,
					this.relation.SubqueryColumn,
					StringUtil.yG(this.relation.WhereClause, "")
				});
				SqlParser sqlParser = SqlParser.Parse(sql);
				sqlParser.Normalize(
					NormalizationOption.BuildNormalizationOption(new string[]
					{
						"ResolveTableAlias"
					}),
					new DataMetadata(this.connection)
				);
				return sqlParser.GetSelect().GetCriteria();
			}

			private bool injected;

			private readonly string tableName;

			private readonly DevOpsConnection connection;

			private readonly string tableAlias;

			private readonly FilteredDataAccess.RelationInfo relation;

			private bool skipNext;

			private ItemList<SqlTable> visitedTables = new ItemList<SqlTable>();

			private readonly ItemList<SqlStatement> excludedStatements = new ItemList<SqlStatement>();
		}

		/// <summary>
		/// Collects every SqlQueryStatement in the parsed query, in the order the modifier visits
		/// them, including nested ones, and makes no changes to the tree.
		/// </summary>
		private sealed class QueryStatementCollector : SqlModifier
		{
			public QueryStatementCollector(SqlParser sp)
			{
				this.parser = sp;
			}

			protected override bool Modify(SqlStatement Node)
			{
				bool flag = Node is SqlQueryStatement;
				if (flag)
				{
					this.statements.Add((SqlQueryStatement)Node);
				}
				return base.Modify(Node);
			}

			public ItemList<SqlQueryStatement> CollectQueries()
			{
				try
				{
					this.Modify(this.parser);
				}
				catch (Exception ex)
				{
					throw new DataAccessException("", StringUtil.LD(ex));
				}
				return this.statements;
			}

			private readonly SqlParser parser;

			private readonly ItemList<SqlQueryStatement> statements = new ItemList<SqlQueryStatement>();
		}
	}
}
