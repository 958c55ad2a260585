/*
 * Parses PostgreSQL-specific SQL from a tokenizer (COPY ... FROM statements and ALTER TABLE
 * actions) and builds ALTER actions, column definitions and primary-key constraints back into SQL
 * text. Parsing peeks with LookaheadToken2 and consumes with NextToken, handing any form it does
 * not recognise to the base Dialect. All building methods quote identifiers through the shared
 * static REBUILD_OPTIONS. WriteTerm renders NEGATE formula columns through DialectUtilities.
 */
using System;
using DevOpsConnector;

namespace EvdeFen.Sql
{
	public class PostgreSQLDialect : Dialect
	{
		/// <summary>
		/// Shared by every instance; each Build method and WriteTerm use it to turn column and
		/// table names into quoted identifiers.
		/// </summary>
		private static RebuildOptions REBUILD_OPTIONS = RebuildOptions.PostgreSQL;

		/// <summary>
		/// Parses a dialect-specific statement.
		/// </summary>
		/// <param name="tokenizer">the tokenizer that contains the sql string contains a dialect-specific statement</param>
		/// <returns>a dialect-specific SQL statement or null</returns>
		public override SqlStatement Parse(SqlTokenizer tokenizer)
		{
			SqlStatement statement = null;

			// The token is only peeked, so when it is not COPY nothing is consumed and the method
			// returns null.
			SqlToken lookahead = tokenizer.LookaheadToken2();
			if (lookahead.Kind == TokenKind.Keyword && lookahead.Equals("COPY"))
			{
				tokenizer.NextToken();

				// table name
				SqlTable table = ReservedNames.ParseTableName(tokenizer, this);
				// An empty table name means the tokens ran out before a name, which is reported as
				// malformed SQL.
				if (StringUtil.IsEmpty(table.GetName()))
				{
					throw tokenizer.MalformedSql(ExceptionFactory2.Translate("Expected table name but statement ended prematurely."));
				}

				// Only the catalog, schema and name are carried into a new SqlTable.
				table = new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName());

				// column names
				SqlCollection<SqlColumn> columnList = new SqlCollection<SqlColumn>();
				if (tokenizer.LookaheadToken2().Equals("("))
				{
					tokenizer.NextToken();

					// Each pass reads one column token, first skipping a separating comma, and
					// stops once the next token is ")".
					do
					{
						lookahead = tokenizer.NextToken();
						if (lookahead.Equals(","))
						{
							lookahead = tokenizer.NextToken();
						}

						// Quoted names keep their quote characters, so a quoted Id is stored with
						// its quotes rather than as bare text.
						string columnName = lookahead.WasQuoted ? lookahead.OpenQuote + lookahead.Value + lookahead.CloseQuote : lookahead.Value;

						columnList.Add(new SqlGeneralColumn(table, columnName));
					} while (!tokenizer.LookaheadToken2().Equals(")"));

					// Consumes the closing ")".
					tokenizer.NextToken();
				}
				else
				{
					// Without a column list the statement targets all columns, represented by a
					// single wildcard column.
					columnList.Add(new SqlWildcardColumn(table));
				}

				tokenizer.EnsureNextToken("FROM");

				// read path
				string pathStr = tokenizer.GetInputText();
				int startPos = tokenizer.CurrentPosition();
				SqlTextBuilder pathBuilder = new SqlTextBuilder();
				while (pathStr[startPos] != '\'')
				{
					startPos++;
				}
				startPos++;
				while (pathStr[startPos] != '\'')
				{
					pathBuilder.Append(pathStr[startPos]);
					startPos++;
				}
				// Steps past the closing quote so the tokenizer resumes right after the path.
				startPos++;

				// Repositions the tokenizer to the character after the path, since the scan above
				// bypassed it.
				tokenizer.Backtrack(startPos);

				lookahead = tokenizer.LookaheadToken2();
				// An optional WITH is consumed so the options text starts after it.
				if (lookahead.Equals("WITH"))
				{
					tokenizer.NextToken();
				}

				startPos = tokenizer.CurrentPosition();
				// Everything after this position is kept verbatim as the options string.
				string options = StringHelper.Substring(pathStr, startPos);

				// Drains the remaining tokens so the tokenizer ends at EOF; their text is already
				// held in options.
				while (!tokenizer.EOF())
				{
					tokenizer.NextToken();
				}

				statement = new SqlCopyFromStatement(table, columnList, pathBuilder.ToString(), options, this);
			}

			return statement;
		}

		/// <summary>
		/// Get a dialect-specific identifier.
		/// </summary>
		public override string ParseIdentifierName(SqlToken token)
		{
			string identifier;
			// Quoted identifiers keep their case; unquoted ones are upper-cased, so myCol becomes
			// MYCOL.
			if (token.WasQuoted)
			{
				identifier = token.Value;
			}
			else
			{
				identifier = StringUtil.ToUpper(token.Value);
			}

			return identifier;
		}

		/// <summary>
		/// Build a alter action.
		/// </summary>
		/// <param name="tableAction">the alter action to build</param>
		/// <returns>the alter action</returns>
		public override string BuildAlterAction(AlterAction tableAction)
		{
			// Only AlterTableAction is handled here; the returned text starts with a space so it
			// can follow the table name.
			if (tableAction is AlterTableAction)
			{
				AlterTableAction alterTableAction = (AlterTableAction)tableAction;

				SqlCollection<SqlColumnDefinition> columnDefinitions = alterTableAction.GetColumnDefinitions();

				SqlAlterOptions option = alterTableAction.GetAlterOption();
				if (option == SqlAlterOptions.ADD_COLUMN)
				{
					// Add, alter and drop each require exactly one column definition, otherwise a
					// DataAccessException is thrown.
					if (columnDefinitions.Size() != 1)
					{
						throw new DataAccessException("PostgreSqlDialect", "Add column action must have one column definition.");
					}

					SqlTextBuilder buffer = new SqlTextBuilder();
					buffer.Append(" ADD COLUMN");
					buffer.Append(" ").Append(BuildColumnDefinition(columnDefinitions.Get(0)));
					return buffer.ToString();
				}
				else if (option == SqlAlterOptions.ALTER_COLUMN)
				{
					if (columnDefinitions.Size() != 1)
					{
						throw new DataAccessException("PostgreSqlDialect", "Drop column action must have one column definition.");
					}

					SqlTextBuilder buffer = new SqlTextBuilder();
					buffer.Append(" ALTER COLUMN");
					SqlColumnDefinition columnDefinition = columnDefinitions.Get(0);
					// Emits the column name then SET DATA TYPE with an optional size, e.g. type
					// varchar and size 20 give SET DATA TYPE varchar(20); scale is not written.
					buffer.Append(" ").Append(REBUILD_OPTIONS.QuoteIdentifierWithDot(IdentifierHelper.ToIdentifier(columnDefinition.ColumnName, REBUILD_OPTIONS)));
					buffer.Append(" SET DATA TYPE ").Append(columnDefinition.DataType);
					if (!StringUtil.IsEmpty(columnDefinition.ColumnSize))
					{
						buffer.Append("(").Append(columnDefinition.ColumnSize).Append(")");
					}
					return buffer.ToString();
				}
				else if (option == SqlAlterOptions.DROP_COLUMN)
				{
					if (columnDefinitions.Size() != 1)
					{
						throw new DataAccessException("PostgreSqlDialect", "Drop column action must have one column definition.");
					}

					SqlTextBuilder buffer = new SqlTextBuilder();
					buffer.Append(" DROP COLUMN");
					// IF EXISTS is written only when the parsed action carried it.
					if (alterTableAction.HasIfExistsForColumn())
					{
						buffer.Append(" IF EXISTS");
					}
					SqlColumnDefinition columnDefinition = columnDefinitions.Get(0);
					buffer.Append(" ").Append(REBUILD_OPTIONS.QuoteIdentifierWithDot(IdentifierHelper.ToIdentifier(columnDefinition.ColumnName, REBUILD_OPTIONS)));
					return buffer.ToString();
				}
				else if (option == SqlAlterOptions.RENAME_TABLE)
				{
					// The RENAME_TABLE option is handled through a cast to ReNameTableAction, and
					// only the target table's bare name is written.
					ReNameTableAction reNameTableAction = (ReNameTableAction)alterTableAction;

					SqlTextBuilder buffer = new SqlTextBuilder();
					buffer.Append(" RENAME TO");
					buffer.Append(" ").Append(REBUILD_OPTIONS.QuoteIdentifierWithDot(IdentifierHelper.ToIdentifier(reNameTableAction.GetNameToTable().GetName(), REBUILD_OPTIONS)));
					return buffer.ToString();
				}
				else if (option == SqlAlterOptions.RENAME_COLUMN)
				{
					// The source and target column names are both quoted independently.
					ReNameColumnAction reNameColumnAction = (ReNameColumnAction)alterTableAction;

					SqlTextBuilder buffer = new SqlTextBuilder();
					buffer.Append(" RENAME COLUMN");
					buffer.Append(" ").Append(REBUILD_OPTIONS.QuoteIdentifierWithDot(IdentifierHelper.ToIdentifier(reNameColumnAction.GetSrcColumn().GetColumnName(), REBUILD_OPTIONS)));
					buffer.Append(" TO ").Append(REBUILD_OPTIONS.QuoteIdentifierWithDot(IdentifierHelper.ToIdentifier(reNameColumnAction.GetNameToColumn().GetColumnName(), REBUILD_OPTIONS)));
					return buffer.ToString();
				}
			}

			// Other action types and unmatched options go to the base dialect.
			return base.BuildAlterAction(tableAction);
		}

		/// <summary>
		/// Parse a alter action.
		/// </summary>
		/// <param name="tokenizer">the tokenizer</param>
		/// <returns>the alter action</returns>
		public override AlterAction ParseAlterAction(SqlTokenizer tokenizer)
		{
			AlterAction alter = null;

			SqlToken lookahead = tokenizer.LookaheadToken2();
			// ADD takes one of three forms: CONSTRAINT with a name, an unnamed PRIMARY, UNIQUE or
			// CHECK constraint, or a column definition.
			if (lookahead.Equals("ADD"))
			{
				SqlCollection<SqlColumnDefinition> columnDefinitions = new SqlCollection<SqlColumnDefinition>();

				tokenizer.NextToken();
				lookahead = tokenizer.LookaheadToken2();
				if (lookahead.Equals("CONSTRAINT"))
				{
					tokenizer.NextToken();

					SqlTable table = ReservedNames.ParseObjectName(tokenizer, this);
					// A fresh SqlAlterTableStatement is passed as the context for constraint
					// parsing.
					TableConstraint constraint = ReservedNames.ParseConstraint(tokenizer, new SqlAlterTableStatement(this));
					alter = new AddConstraintAction(table, constraint);
				}
				else if (lookahead.Equals("PRIMARY") || lookahead.Equals("UNIQUE") || lookahead.Equals("CHECK"))
				{
					TableConstraint constraint = ReservedNames.ParseConstraint(tokenizer, new SqlAlterTableStatement(this));
					alter = new AddConstraintAction(constraint);
				}
				else
				{
					// Optional "COLUMN" keyword.
					if (lookahead.Equals("COLUMN"))
					{
						tokenizer.NextToken();
					}
					columnDefinitions.Add(ParseColumnDefinition(tokenizer));
					alter = new AddColumnAction(columnDefinitions, false, false);
				}
			}
			else if (lookahead.Equals("ALTER"))
			{
				// Consumes ALTER, then the next token is either COLUMN or already the column name.
				tokenizer.NextToken();
				lookahead = tokenizer.NextToken();
				if (lookahead.Equals("COLUMN"))
				{
					lookahead = tokenizer.NextToken();
				}
				SqlCollection<SqlColumnDefinition> columnDefinitions = new SqlCollection<SqlColumnDefinition>();
				SqlColumnDefinition columnDefinition = new SqlColumnDefinition();
				columnDefinition.ColumnName = DialectUtilities.ParseIdentifierName(lookahead, this);

				lookahead = tokenizer.LookaheadToken2();
				// Both SET DATA TYPE and plain TYPE are accepted; SET followed by anything but
				// DATA returns null.
				if (lookahead.Equals("SET"))
				{
					tokenizer.NextToken();
					lookahead = tokenizer.LookaheadToken2();
					if (lookahead.Equals("DATA"))
					{
						tokenizer.NextToken();
						lookahead = tokenizer.LookaheadToken2();
					}
					else
					{
						return null;
					}
				}

				if (lookahead.Equals("TYPE"))
				{
					tokenizer.NextToken();
					DataTypeDefinition dataTypeDefinition = DialectUtilities.ParseDataType(tokenizer, null);
					columnDefinition.DataType = dataTypeDefinition.GetDataType();
					// Only the first factor is kept as the size, so numeric(10,2) stores 10.
					if (dataTypeDefinition.GetFactors().Length >= 1)
					{
						columnDefinition.ColumnSize = dataTypeDefinition.GetFactors()[0];
					}

					columnDefinitions.Add(columnDefinition);

					alter = new AlterColumnAction(columnDefinitions);
				}
				else
				{
					// Any ALTER form other than a type change returns null.
					return null;
				}
			}
			else if (lookahead.Equals("DROP"))
			{
				// DROP accepts an optional COLUMN and an optional IF EXISTS; after IF,
				// EnsureNextToken requires EXISTS.
				tokenizer.NextToken();
				lookahead = tokenizer.NextToken();
				if (lookahead.Equals("COLUMN"))
				{
					lookahead = tokenizer.NextToken();
				}
				bool ifExists = false;
				if (lookahead.Equals("IF"))
				{
					tokenizer.EnsureNextToken("EXISTS");
					lookahead = tokenizer.NextToken();
					ifExists = true;
				}
				SqlCollection<SqlColumnDefinition> columnDefinitions = new SqlCollection<SqlColumnDefinition>();
				SqlColumnDefinition columnDefinition = new SqlColumnDefinition();
				columnDefinition.ColumnName = DialectUtilities.ParseIdentifierName(lookahead, this);
				columnDefinitions.Add(columnDefinition);
				alter = new DropColumnAction(columnDefinitions, ifExists);
			}
			else if (lookahead.Equals("RENAME"))
			{
				tokenizer.NextToken();
				lookahead = tokenizer.LookaheadToken2();
				// RENAME TO renames the table to an unqualified name; any other RENAME is treated
				// as a column rename.
				if (lookahead.Equals("TO"))
				{
					tokenizer.NextToken();
					lookahead = tokenizer.NextToken();
					string tableName = DialectUtilities.ParseIdentifierName(lookahead, this);
					alter = new ReNameTableAction(new SqlTable(tableName));
				}
				else
				{
					lookahead = tokenizer.LookaheadToken2();
					if (lookahead.Equals("COLUMN"))
					{
						tokenizer.NextToken();
					}
					// The source column is parsed as a possibly qualified name, and TO must follow
					// it.
					SqlGeneralColumn srcColumn = ReservedNames.ParseColumnName(tokenizer, this);
					tokenizer.EnsureNextToken("TO");
					lookahead = tokenizer.NextToken();
					string toColumnName = DialectUtilities.ParseIdentifierName(lookahead, this);
					alter = new ReNameColumnAction(srcColumn, new SqlGeneralColumn(toColumnName));
				}
			}
			else
			{
				// Actions other than ADD, ALTER, DROP and RENAME are parsed by the base dialect.
				alter = base.ParseAlterAction(tokenizer);
			}

			return alter;
		}

		/// <summary>
		/// Build a column definition.
		/// </summary>
		/// <param name="definition">the SQL column definition</param>
		/// <returns>a string representing the SQL column definition</returns>
		public override string BuildColumnDefinition(SqlColumnDefinition definition)
		{

			SqlTextBuilder buffer = new SqlTextBuilder();
			buffer.Append(REBUILD_OPTIONS.QuoteIdentifierWithDot(IdentifierHelper.ToIdentifier(definition.ColumnName, REBUILD_OPTIONS)));

			// Without auto-increment the type, size and scale are written through AppendDataType.
			if (StringUtil.IsEmpty(definition.AutoIncrement))
			{
				buffer.Append(" ").Append(DialectUtilities.AppendDataType(definition.DataType, definition.ColumnSize, definition.Scale));
			}
			else
			{
				// With auto-increment, integer maps to serial and bigint to bigserial; any other
				// type throws.
				if (StringUtil.Equals(definition.DataType, "integer"))
				{
					buffer.Append(" serial");
				}
				else if (StringUtil.Equals(definition.DataType, "bigint"))
				{
					buffer.Append(" bigserial");
				}
				else
				{
					throw new DataAccessException("PostgreSQLDialect", "The datatype \"" + definition.DataType + "\" does not support auto increment.");
				}
			}

			// The default value is appended verbatim, without quoting.
			if (StringUtil.IsEmpty(definition.DefaultValue) == false)
			{
				buffer.Append(" DEFAULT ").Append(definition.DefaultValue);
			}

			string sql = buffer.ToString();
			return sql;
		}

		/// <summary>
		/// Build a SQL PRIMARY KEY or UNIQUE column constraint.
		/// </summary>
		/// <param name="definitions"> the SQL PRIMARY KEY or UNIQUE column definition collection
		/// </param>
		/// <returns> the SQL column constraint </returns>
		public override string BuildTableConstraint(SqlCollection<SqlColumnDefinition> definitions)
		{
			SqlTextBuilder buffer = new SqlTextBuilder();
			// Collects the IsKey columns into a comma-separated list, e.g. id and code give
			// PRIMARY KEY(id, code) with each name quoted.
			foreach (SqlColumnDefinition definition in definitions)
			{
				if (definition.IsKey)
				{
					// A non-empty buffer means a name is already present, so a separator is
					// needed.
					if (buffer.Length() > 0)
					{
						buffer.Append(", ");
					}
					buffer.Append(REBUILD_OPTIONS.QuoteIdentifierWithDot(IdentifierHelper.ToIdentifier(definition.ColumnName, REBUILD_OPTIONS)));
				}
			}
			// With no key columns the base dialect builds the constraint.
			if (buffer.Length() > 0)
			{
				buffer.Insert(0, "PRIMARY KEY(");
				buffer.Append(")");
				return buffer.ToString();
			}
			else
			{
				return base.BuildTableConstraint(definitions);
			}
		}

		/// <summary>
		/// Parse a column definition.
		/// </summary>
		/// <param name="tokenizer">the tokenizer</param>
		/// <returns>the column definition</returns>
		public override SqlColumnDefinition ParseColumnDefinition(SqlTokenizer tokenizer)
		{
			// Delegates to the shared parser with null as its second argument.
			return DialectUtilities.ParseColumnDefinition(tokenizer, null, this);
		}

		/// <summary>
		/// Writes a dialect-specific sql term.
		/// </summary>
		/// <param name="column">the sql Expression to convert to a string</param>
		/// <returns>the term of the sql Expression as a string</returns>
		public override string WriteTerm(SqlExpression column)
		{
			if (column is SqlFormulaColumn)
			{
				SqlFormulaColumn formulaColumn = (SqlFormulaColumn)column;
				// Only formula columns named NEGATE are written here, through a builder for this
				// dialect set to the PostgreSQL options.
				if (StringUtil.Equals(formulaColumn.GetColumnName(), "NEGATE"))
				{
					SqlBuilder buffer = SqlBuilder.CreateBuilder(this);
					buffer.SetBuildOptions(REBUILD_OPTIONS);
					return DialectUtilities.BuildNegateColumn(formulaColumn, buffer);
				}

			}

			// All other terms are written by the base dialect.
			return base.WriteTerm(column);
		}
	}
}
