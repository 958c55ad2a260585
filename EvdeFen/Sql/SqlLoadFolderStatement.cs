/*
 * Parses a LOAD INTO ... WITH command into a target table and a list of named options, and keeps a
 * parsed projection column list in step with the Projection option. The constructor reads the
 * table and then hands the option list to ParseCacheOptions. ParseCacheOptions checks OnModified,
 * rejects some folder options and turns Projection text into columns through ParseProjection.
 * SetProjectionColumns then rewrites the Projection option from the column list, so the option
 * text and projectionColumn agree.
 */
using System;

namespace EvdeFen.Sql
{
    public class SqlLoadFolderStatement : SqlStatement
    {
        const string APPEND = "APPEND";
        const string UPSERT = "UPSERT";


		private SqlCollection<SqlCacheOption> cacheOptions = new SqlCollection<SqlCacheOption>();
		private SqlCollection<SqlColumn> projectionColumn = new SqlCollection<SqlColumn>();
		private SqlCollection<SqlColumnDefinition> columnDefinitions = new SqlCollection<SqlColumnDefinition>();

		public SqlLoadFolderStatement(Dialect dialectProcessor)
			: base(dialectProcessor)
		{
		}

		public SqlLoadFolderStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
			: base(dialectProcessor)
		{
			tokenizer.NextToken(); //LOAD

			SqlToken token = null;
			// This token is consumed whether or not it is INTO, and only INTO leads to parsing the
			// inherited table and tableName.
			token = tokenizer.NextToken(); //INTO
			if (token.Equals("INTO"))
			{
				table = SqlTableExpressionParser.Parse(tokenizer, dialectProcessor);
				tableName = table.GetName();
			}
			token = tokenizer.NextToken();
			if (token.Equals("WITH"))
			{
				// The token after WITH is dropped unchecked before the option list is read.
				tokenizer.NextToken();

				ParseCacheOptions(cacheOptions, tokenizer);

			}

		}

		/// <summary>
		/// Reads name = expression pairs until the lookahead is not a comma. SetProjectionColumns
		/// edits the field rather than this parameter, so callers pass the field itself, as the
		/// constructor does.
		/// </summary>
		private void ParseCacheOptions(SqlCollection<SqlCacheOption> cacheOptions, SqlTokenizer tokenizer)
		{
            string evaluateValue = null;

			while (true)
			{
                string optionName = tokenizer.NextToken().Value;
				tokenizer.EnsureNextToken("=");
				SqlExpression val = SqlExpressionParser.ParseExpression(tokenizer, this);
                if (optionName.Equals("OnModified"))
                {
                    // validate onModified
                    evaluateValue = (string)val.Evaluate().GetOriginalValue();
                    // The match is exact and case-sensitive: APPEND or UPSERT pass, while append
                    // throws before the option is stored.
                    if (!evaluateValue.Equals(APPEND) && !evaluateValue.Equals(UPSERT))
                    {
                        throw tokenizer.MalformedSql("Wrong value for OnModified: '" + evaluateValue + "'. Allowed values are UPSERT and APPEND");
                    }
                }
                
				// The option is stored before the Projection step below, which then drops this raw
				// entry and appends a rebuilt one.
				SqlCacheOption opt = new SqlCacheOption(optionName, val);
				cacheOptions.Add(opt);

				if (optionName.Equals("Projection"))
				{
					SetProjectionColumns(ParseProjection((string)val.Evaluate().GetOriginalValue()));
				}

				if (optionName.Equals("OnSuccessFolder") || optionName.Equals("OnErrorFolder") ||
					optionName.Equals("OnSuccess") || optionName.Equals("OnError"))
				{
					throw tokenizer.NotImplemented("Option " + optionName + " not supported yet.");
				}


				SqlToken la = tokenizer.LookaheadToken2();
				if (la.Equals(","))
					tokenizer.NextToken();
				else
					break;
			}
		}

		public SqlCollection<SqlColumnDefinition> GetColumnDefinitions()
		{
			return columnDefinitions;
		}

		public void SetColumnDefinitions(SqlColumnDefinition definition)
		{
			columnDefinitions.Add(definition);
		}

		public void SetOptions(SqlCollection<SqlCacheOption> options)
		{
			this.cacheOptions = options;
		}

		/// <summary>
		/// Replaces the columns and drops the first Projection option, matched case-insensitively.
		/// For a non-empty list it then appends a Projection option rebuilt from the columns as a
		/// string, while null or an empty list leaves no Projection option.
		/// </summary>
		public void SetProjectionColumns(SqlCollection<SqlColumn> columns)
		{
			this.projectionColumn = columns;
			//remove the projection option from options
			for (int i = 0; i < cacheOptions.Size(); i++)
			{
				SqlCacheOption opt = cacheOptions.Get(i);
				if (String.Equals(opt.GetOpName(), "Projection", StringComparison.OrdinalIgnoreCase))
				{
					cacheOptions.Remove(opt);
					break;
				}
			}

			if (columns != null && columns.Size() > 0)
			{
				SqlValueExpression sve = new SqlValueExpression(SqlValueType.STRING, SqlBuilder.CreateBuilder().BuildColumns(columns));
				SqlCacheOption opt = new SqlCacheOption("Projection", sve);
				cacheOptions.Add(opt);
			}

		}

		public SqlCollection<SqlColumn> GetProjectionColumn()
		{
			return this.projectionColumn;
		}

		/// <summary>
		/// Reads name:type pairs separated by commas, so "a:int, b:string" gives the columns (a,
		/// int) and (b, string). The middle token of each triple is skipped unchecked.
		/// </summary>
		private SqlCollection<SqlColumn> ParseProjection(string value)
		{
			SqlTokenizer tokenizer = new SqlTokenizer(value);

			SqlCollection<SqlColumn> res = new SqlCollection<SqlColumn>();

			SqlToken identifierToken;
			SqlToken typeIdentifierToken = null;
			while (true)
			{
				identifierToken = tokenizer.NextToken();
				tokenizer.NextToken(); //':'
				typeIdentifierToken = tokenizer.NextToken();

				res.Add(new SqlGeneralColumn(identifierToken.Value, typeIdentifierToken.Value));


				SqlToken la = tokenizer.LookaheadToken2();
				if (la.Equals(","))
					tokenizer.NextToken();
				else
					break;

			}
			return res;
		}

		public SqlCollection<SqlCacheOption> GetOptions()
		{
			return cacheOptions;
		}

		public String GetStatementName()
		{
			return "LOADFOLDER";
		}

		public override void Accept(ISqlQueryVisitor visitor)
		{
		}

		public override Object Clone()
		{
			SqlLoadFolderStatement copy = new SqlLoadFolderStatement(null);
			copy.Copy(this);

			return copy;
		}

		protected override void Copy(SqlStatement obj)
		{
			base.Copy(obj);
			SqlLoadFolderStatement anotherSqlLoadFolderStatement = (SqlLoadFolderStatement)obj;
			// Null collections stay null, and the others are replaced by clones so the copy does
			// not hold the source's collection objects.
			columnDefinitions = (anotherSqlLoadFolderStatement.columnDefinitions == null) ? null : (SqlCollection<SqlColumnDefinition>)anotherSqlLoadFolderStatement.columnDefinitions.Clone();
			projectionColumn = (anotherSqlLoadFolderStatement.projectionColumn == null) ? null : (SqlCollection<SqlColumn>)anotherSqlLoadFolderStatement.projectionColumn.Clone();
			cacheOptions = (anotherSqlLoadFolderStatement.cacheOptions == null) ? null : (SqlCollection<SqlCacheOption>)anotherSqlLoadFolderStatement.cacheOptions.Clone();
		}


	}

}
