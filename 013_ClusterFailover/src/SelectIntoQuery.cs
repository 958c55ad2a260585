using System;
using EvdeFen.Sql;


namespace Cluster.Failover
{
	//******************************'*****************************************
	/// <summary>
	/// Represents the class that execute a select into query.
	/// </summary>
	//******************************'*****************************************
	sealed class SelectIntoQuery : AutoCacheQuery
	{
		/// <summary>
		/// Priority given to both the create-table query and the insert query run against the
		/// destination.
		/// </summary>
		private const int QueryPriority = 1;

		/// <summary>
		/// Target fields are filled by PrepareQuery and read by BuildResultSet.
		/// </summary>
		private SqlTable targetTable;
		private string targetDatabase;
		private string destinationProtocol;
		private string destinationConnection;



        //*************************************************************
        protected internal override void PrepareQuery()
        {
            SqlSelectIntoStatement selectInto = this.Query.GetSelectInto();
            this.targetTable = selectInto.GetSelectIntoTable();
            this.targetDatabase = selectInto.GetSelectIntoDatabase();

            // Parse database url.
            var dbUrl = this.targetDatabase;
            SqlTable table = targetTable;
            // The destination address is the first non-empty value among the INTO database, the
            // target's catalog, its schema and its name.
            if (StringHelper2.IsNullOrEmpty(dbUrl)) dbUrl = table.GetCatalog();
            if (StringHelper2.IsNullOrEmpty(dbUrl)) dbUrl = table.GetSchema();
            if (StringHelper2.IsNullOrEmpty(dbUrl)) dbUrl = table.GetName();
            String[] discreteDbSegments = SplitDatabaseUrl(dbUrl);

            if (discreteDbSegments != null && discreteDbSegments.Length == 2)
            {
                this.destinationProtocol = discreteDbSegments[0];
                this.destinationConnection = discreteDbSegments[1];
            }

            // Parse select query.
            if (!StringHelper2.IsNullOrEmpty(destinationProtocol))
            {
                // The inner select is rebuilt as SQL text and reparsed. A null dialect option uses
                // the Sqlite builder, a Dialect object is used directly, and any other value is
                // cast to a dialect name string.
                var dest_dialect = DataProvider.GetOption(DbOptions.Dialect);
                if (null == dest_dialect)
                {
                    Query = EvdeFen.Sql.SqlParser.Parse(EvdeFen.Sql.SqlBuilder.CreateBuilder("Sqlite").Build(selectInto.GetSelectStatement() as EvdeFen.Sql.SqlStatement));
                }
                else if (dest_dialect is Dialect)
                {
                    Query = EvdeFen.Sql.SqlParser.Parse(EvdeFen.Sql.SqlBuilder.CreateBuilder((Dialect)dest_dialect).Build(selectInto.GetSelectStatement() as EvdeFen.Sql.SqlStatement), (Dialect)dest_dialect);
                }
                else
                {
                    Query = EvdeFen.Sql.SqlParser.Parse(EvdeFen.Sql.SqlBuilder.CreateBuilder((string)dest_dialect).Build(selectInto.GetSelectStatement() as EvdeFen.Sql.SqlStatement));
                }
            }

            // Invoke a super method.
            base.PrepareQuery();
        }


        //*************************************************************
        protected internal override void ValidateExecution()
        {
            // Invoke a super method.
            base.ValidateExecution();


            // Check the support of the SELECT INTO for now.
            if (CheckOperationSupport && !DataProvider.SupportsOperation(OperationNames.SelectInto))
            {
                throw ErrorBuilder.Create("SelectIntoStatement", "The provider does not allow the \"{0}\" operation.", new string[] {"SELECT INTO"});
            }
        }


        //*************************************************************
        protected internal override IResultSet BuildResultSet()
        {
            // Gets the Select Result
            IResultSet selectIntoResultSet = base.BuildResultSet();
            // No protocol means there is no external destination, so the select rows are returned
            // directly.
            if (StringHelper2.IsNullOrEmpty(this.destinationProtocol))
            {
                return selectIntoResultSet;
            }

            try
            {
                // Build the destination connection string.
                NameValuePair table_element = null;
                // The destination connection string is rebuilt from its parsed pairs with
                // OutputBom appended. OutputBom comes from the provider's property and defaults to
                // true.
                ConnectionStringBuilder table_name_variables = new ConnectionStringBuilder();

                ConnectionStringParser table_enumerator = new ConnectionStringParser(this.destinationConnection);
                while (null != (table_element = table_enumerator.Next()))
                {
                    table_name_variables.Add(table_element.OriginalName, table_element.Value);
                }
				table_name_variables.Add("OutputBom", StringHelper2.FormatBool(DataProvider.GetBoolProperty("OutputBom", true)));
                this.destinationConnection = table_name_variables.Build();

                // Get the dest connection
                IDataAccess destinationAccessor = CreateDataAccess(this.destinationProtocol, this.destinationConnection);

                // Connect to the destination.
                destinationAccessor.Connect();

                // Gets the metadata
                ColumnInfo[] metaArray = selectIntoResultSet.GetMetadata();

                // Create the destination table.
                SqlParser parseDrop = EvdeFen.Sql.SqlParser.Parse(BuildCreateTableQuery(this.targetTable, metaArray));
                // Creating the destination table comes before any insert. The query's result is
                // closed straight away, and its prepared statement is kept in Statement.
                SQLQuery queryDrop = new SQLQuery(parseDrop, QueryPriority, null, null);
                Statement = PrepareStatement(destinationAccessor, queryDrop);

                IResultSet droppedResultSet = destinationAccessor.ExecuteQuery(Statement, null, 0);
                droppedResultSet.Close();

                // Create the insert query
                SqlParser queryInsert = SqlParser.Parse(BuildInsertQuery(this.targetTable, metaArray));
                SQLQuery destInsert = new SQLQuery(queryInsert, QueryPriority, null, null);
                // One insert statement with a placeholder per column is prepared once and reused
                // for every row.
                IDataStatement statInsert = destinationAccessor.CreateStatement(destInsert);

                // Prepare the statements
                destinationAccessor.PrepareQuery(statInsert);

                // Sets the parameter collections of PreparedStatement.
                QueryParameterCollection parameters = CreateParameters(metaArray);

                // Reset the row count
                int rs_count = 0;

                // Each source row fills the parameters by position. Insert columns, parameters and
                // result values therefore share the order of the metadata array.
                while (selectIntoResultSet.Next())
                {
                    // Convert the source data into the target data.
                    for (int col_index = 0; col_index < parameters.Size(); col_index++)
                    {
                        parameters.Get(col_index).SetValue(selectIntoResultSet.GetValue(col_index));
                    }

					// Insert the row.
					IResultSet insertResultSet = destinationAccessor.ExecuteQuery(statInsert, parameters, 0);
					// Rows-affected values from each insert are summed. For 3 rows each reporting
					// 1, the total is 3.
					rs_count += (insertResultSet.GetRowsAffected());
					insertResultSet.Close();
                }

                // Disconnect
                destinationAccessor.Disconnect();

				// The returned result carries only the summed count, not the copied rows.
				return new ResultSetBuilder(DataProvider, null).WithRowsAffected(rs_count).Build();
            }
            finally
            {
                // The source result is closed whether the copy succeeds or throws.
                selectIntoResultSet.Close();
            }
        }


        //*************************************************************
        private static String BuildCreateTableQuery(SqlTable table, ColumnInfo[] metaArray)
        {
			var createBuilder = SqlBuilder.CreateBuilder();
			createBuilder.SetCreateStatement(new SqlCreateTableStatement(null));
            createBuilder.SetTable(table);

            // Make the metadata.
            SqlCollection<SqlColumnDefinition> metaArray_target = new SqlCollection<SqlColumnDefinition>();
            for (int col_index = 0; col_index < metaArray.Length; col_index++)
            {
                ColumnInfo columnMeta = metaArray[col_index];
                SqlColumnDefinition columnMetaTarget = new SqlColumnDefinition();
                // Column names come from the metadata aliases, the same names used for the insert
                // columns and parameters. Size and scale are turned into strings.
                columnMetaTarget.ColumnName = columnMeta.GetColumnAlias();
                columnMetaTarget.ColumnSize = string.Concat(columnMeta.GetColumnSize());
                columnMetaTarget.Scale = string.Concat(columnMeta.GetScale());
                columnMetaTarget.DataType = GetSqlTypeName(columnMeta.GetDataType());
                columnMetaTarget.IsKey = columnMeta.GetIsKey();

                metaArray_target.Add(columnMetaTarget);
            }

            // Build the create table query.
            createBuilder.SetCreateColumns(metaArray_target);

            string result = createBuilder.Build();
            return result;
        }


        //*************************************************************
        private static String GetSqlTypeName(int dataType)
        {
            switch (dataType)
            {
                case 16: return "VARCHAR";

                case 11: return "INT";

                case 12: return "BIGINT";

                case 10: return "SMALLINT";

                case 3: return "BIT";

                case 15: return "FLOAT";

                case 8: return "DOUBLE";

                case 7: return "DECIMAL";

                case 6: return "TIMESTAMP";

                case 5: return "DATE";

                case 17: return "TIME";

                case 1: return "BINARY";
            }
            // Any data type code not listed in the switch falls back to VARCHAR.
            return "VARCHAR";
        }


		//*************************************************************
		/// <summary>
		/// Sets the insert query.
		/// </summary>
		/// <param name="table">The target table.</param>
		/// <param name="metaArray">The ColumnInfo array.</param>
		//*************************************************************
		private static string BuildInsertQuery(SqlTable table, ColumnInfo[] metaArray)
		{
			// Build the query.
			var result = SqlBuilder.CreateBuilder();
			result.SetStatement(new SqlInsertStatement(null));
			result.SetTable(table);
			// Col + value
			SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
			for (int index = 0; index < metaArray.Length; index++)
			{
				ColumnInfo columnMeta = metaArray[index];
				// Each column gets a ? placeholder. The same collection is passed as both the
				// column list and the values list.
				columns.Add(new SqlGeneralColumn(columnMeta.GetColumnAlias(), new SqlValueExpression("?")));
			}
			result.SetColumns(columns);
			result.SetValues(columns);
			return result.Build();
		}


        //*************************************************************
        private static QueryParameterCollection CreateParameters(ColumnInfo[] metaArray)
        {
            // Make the metadata.
            QueryParameterCollection parameters = new QueryParameterCollection();
            for (int index = 0; index < metaArray.Length; index++)
            {
                ColumnInfo columnMeta = metaArray[index];
                // Parameters follow the metadata order and carry the alias and data type. Values
                // start empty and are set per row in BuildResultSet.
                parameters.Add(new QueryParameter(columnMeta.GetColumnAlias(), columnMeta.GetDataType(), null));
            }

            // Returns the result.
            QueryParameterCollection result = parameters;
            return result;
        }


		//*************************************************************
		private static IDataAccess CreateDataAccess(string url, string dataSrc)
		{
			// Set a initial parameter.
			IDataSource initialProps = new ProviderConfig("Data Export Provider");
			// The whole connection string is stored under _connection, and every parsed pair is
			// also set as its own property. Parsing stops at the end or at the first pair that
			// throws.
			initialProps.SetConnectionProperty("_connection", dataSrc);

			var port = new ConnectionStringParser(dataSrc);
			NameValuePair element;
			while (true)
			{
				try
				{
					element = port.Next();
					if (element == null)
					{
						break;
					}
					initialProps.SetConnectionProperty(element.Name, element.Value);
				}
				catch (Exception)
				{
					break;
				}
			}
			
			// Get the data accessor.
			if (StringHelper.EqualsIgnoreCase(url, "csv"))
			{
				// Only the csv protocol, compared case-insensitively, yields a data access. Any
				// other protocol raises an invalid URL error.
				return new CsvDataAccess(initialProps, null);
			}
			throw new XeroException("", ErrorBuilder.Format("Invalid database URL: '{0}'", url));
		}



        //*************************************************************
        private static string[] SplitDatabaseUrl(String targ)
        {
            // Get the protocol.
            string[] result = null;
            if (targ != null)
            {
                string lowerTarg = targ.ToLower();
                int protocolEnd = lowerTarg.IndexOf("://");
                if (protocolEnd > -1)
                {
                    // The search for :// runs on a lowercased copy, but both parts are cut from
                    // the original text. Only the first :// splits the value, and null input or a
                    // missing separator returns null.
                    result = new string[] { StringHelper.Substring(targ, 0, protocolEnd), StringHelper.Substring(targ, protocolEnd + 3, targ.Length) };
                }
            }
            return result;
        }

	}
}
