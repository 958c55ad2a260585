/*
 * Implements the behaviour shared by view stores over two parallel arrays, view names and their
 * query text, which subclasses fill in LoadViews and change in ApplyViewOperation. A view's
 * columns are found by running its query and reading the result metadata, then cached by view
 * index. RewriteTable swaps a table that names a view for a nested query built from the view's
 * SELECT. LocalViewRewriter uses it both to substitute views and to detect views inside view
 * definitions.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
	abstract class ViewStoreBase : LocalViewStore
	{
		/// <summary>
		/// Operation kinds passed to ApplyViewOperation by the create, alter and drop wrappers.
		/// </summary>
		protected internal static readonly int CreateKind = 0;

		protected internal static readonly int AlterKind = 1;

		protected internal static readonly int DropKind = 2;

		protected internal string[] viewNames;

		protected internal string[] viewQueries;

		/// <summary>
		/// Has one slot per view, aligned with viewNames; it has to be reset whenever the view list
		/// changes so its indices stay valid.
		/// </summary>
		protected internal ColumnInfo[][] columnCache;

		protected internal DevOpsConnection providerContext;

		protected internal string schemaName;

		protected internal bool isEmptySource;

		public ViewStoreBase(DevOpsConnection maverick)
		{
			this.providerContext = maverick;
		}

		public override void SetSchemaName(string schema)
		{
			this.schemaName = schema;
		}

		public override string[] GetNames(string type)
		{
			LoadViews();

			return this.viewNames;
		}

		public override ColumnInfo[] GetViewColumns(string catalog, string schema, string tableName)
		{
			LoadViews();

			if (StringUtil.QL(tableName))
			{
				return null;
			}

			// Only requests in this store's schema, compared through StringUtil.yr, are answered;
			// others get null so callers can fall back.
			if (!StringUtil.yr(schema, this.schemaName))
			{
				return null;
			}

			int index = StringUtil.yM(this.viewNames, tableName);

			if (index < 0)
			{
				return null;
			}

			// The cache is sized from the loaded names on first use. Example: views A and B give
			// two slots, and a request for B fills slot 1 once and reuses it afterwards.
			if (this.columnCache == null)
			{
				this.columnCache = new ColumnInfo[this.viewNames.Length][];
			}

			ColumnInfo[] columns = this.columnCache[index];
			if (columns == null)
			{
				ColumnInfo[] baseInfos = QueryViewColumns(this.viewQueries[index]);

				columns = new ColumnInfo[baseInfos.Length];
				// With Options.A set, the catalog, schema, table name and column aliases pass
				// through StringUtil.TB before the columns are built.
				bool cc = this.providerContext.Options.A;
				if (cc)
				{
					catalog = StringUtil.TB(catalog);
					schema = StringUtil.TB(schema);
					tableName = StringUtil.TB(tableName);
				}
				for (int i = 0; i < baseInfos.Length; ++i)
				{
					ColumnInfo columnInfo = baseInfos[i];
					string adjustedColumnAlias = columnInfo.GetColumnAlias();
					if (cc)
					{
						adjustedColumnAlias = StringUtil.TB(adjustedColumnAlias);
					}
					// Each column keeps its type and flags from the query metadata but is
					// relabelled with the view's catalog, schema and name, with its alias used as
					// the column name.
					columns[i] = ColumnInfo.CreateFrom(columnInfo, columnInfo.GetOrdinal(), catalog, schema, tableName, tableName, adjustedColumnAlias, adjustedColumnAlias, columnInfo.GetDataType(), columnInfo.GetBinaryDataType(), columnInfo.GetColumnSize(), columnInfo.GetPrecision(), columnInfo.GetScale(), columnInfo.GetIsDbGenerated(), columnInfo.GetIsOwnedByDB(), columnInfo.GetIsHidden(), columnInfo.GetIsNullable(), columnInfo.GetIsReadonly(), columnInfo.GetIsKey(), columnInfo.GetIsAutoIncrement(), columnInfo.GetDescription(), columnInfo.GetReference());
				}

				this.columnCache[index] = columns;
			}

			return columns;
		}

		public override SqlTable RewriteTable(SqlTable table, bool createNestedTables)
		{
			LoadViews();

			// Unless createNestedTables is set, only tables whose schema matches this store's
			// schema are candidates.
			if (!createNestedTables && !StringUtil.yr(table.GetSchema(), this.schemaName))
			{
				return table;
			}

			int tableIndex = StringUtil.yM(this.viewNames, table.GetName());

			if (tableIndex >= 0)
			{
				string viewDefinition = this.viewQueries[tableIndex];

				// The definition is parsed again on every rewrite.
				SqlParser viewQuery = ParseViewQuery(viewDefinition);

				// Keeps the catalog, schema, alias, joins and other table parts and names the
				// nested table "NESTED_QUERY" plus the view name. Example: Sales aliased s becomes
				// NESTED_QUERYSales aliased s, carrying the view's SELECT.
				return new SqlTable(table.GetCatalog(), table.GetSchema(), "NESTED_QUERY" + table.GetName(), table.GetAlias(), table.GetJoin(), table.GetNestedJoin(), viewQuery.GetSelect(), table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot());
			}

			return table;
		}

		public override bool HasNoSource()
		{
			return this.isEmptySource;
		}

		public override bool CreateLocalView(string name, SqlQueryStatement query)
		{
			return ApplyViewOperation(ViewStoreBase.CreateKind, name, query);
		}

		public override bool AlterLocalView(string name, SqlQueryStatement query)
		{
			return ApplyViewOperation(ViewStoreBase.AlterKind, name, query);
		}

		public override bool DropLocalView(string name)
		{
			return ApplyViewOperation(ViewStoreBase.DropKind, name, null);
		}

		protected internal abstract void LoadViews();

		protected internal abstract bool ApplyViewOperation(int varient, string name, SqlQueryStatement query);

		public void NoOp()
		{
		}

		private ColumnInfo[] QueryViewColumns(string selectStatement)
		{
			IResultSet userViews = null;
			CriteriaAwareQuery sqlParser = null;
			SqlParser parser = ParseViewQuery(selectStatement);
			ItemList<LocalViewStore> list = new ItemList<LocalViewStore>();
			list.Add(this);
			// Detection mode with the schema check off: any table named like one of this store's
			// views counts, so a view defined over another of its views is rejected whatever
			// schema it names.
			LocalViewRewriter modifier = new LocalViewRewriter(true, true);
			modifier.Rewrite(list, parser);
			if (modifier.WasRewritten())
			{
				throw MessageFormatter.I("CustomizedSchemaDataContext", "The query \"{0}\" is an invalid user defined view's query. The query contains other user defined views.", selectStatement);
			}
			// Only the result's metadata is returned. The result set and the query are closed in
			// finally on every path, and a DataAccessException is passed as the cause to the error
			// that is thrown.
			try
			{
				sqlParser = new CriteriaAwareQuery();
				sqlParser.SetContext(this.providerContext);
				sqlParser.SetParser(parser);
				sqlParser.SetResultType(1);
				sqlParser.ResolveCacheTable();
				sqlParser.SetExecutionMode(2);
				userViews = sqlParser.ExecuteQuery2(new EvdeFen.Sql.QueryParameterCollection());
				return userViews.GetMetadata();
			}
			catch (DataAccessException cause)
			{
				throw MessageFormatter.J("CustomizedSchemaDataContext", "Retrieving view columns failed.", cause);
			}
			finally
			{
				if (userViews != null)
				{
					userViews.Close();
				}
				if (sqlParser != null)
				{
					sqlParser.Close();
				}
			}
		}

		/// <summary>
		/// Rejects null text, text that fails to parse and any statement that is not a SELECT, each
		/// with a ViewDefinition error.
		/// </summary>
		private SqlParser ParseViewQuery(string queryString)
		{
			if (queryString == null)
			{
				throw MessageFormatter.I("ViewDefinition", "The defined query is null.");
			}

			SqlParser parser = EvdeFen.Sql.SqlParser.Parse(queryString);

			if (parser.failedParseException != null)
			{
				throw MessageFormatter.I("ViewDefinition", "Invalid view query. Query:{0}, Error:{1}", parser.GetOriginal(), StringUtil.LD(parser.failedParseException));
			}

			if (parser.GetSelect() == null)
			{
				throw MessageFormatter.I("ViewDefinition", "The view query must be a select query. Query:{0}.", parser.GetOriginal());
			}

			return parser;
		}
	}

}
