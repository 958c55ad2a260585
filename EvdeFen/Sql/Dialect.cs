using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// The SQL flavour a statement is read and written in. The base reads and writes the
    /// engine's own SQL; a data source's dialect overrides the pieces that differ (its own
    /// statements, identifier case, ALTER actions, column definitions, terms).
    /// </summary>
    public class Dialect
    {
        public static readonly Dialect Default = new Dialect();

        private RebuildOptions rebuildOptions;

        /// <summary>
        /// Reads a statement only this dialect knows; null leaves the statement to the engine's
        /// grammar, with no tokens consumed.
        /// </summary>
        public virtual SqlStatement Parse(SqlTokenizer tokenizer)
        {
            return null;
        }

        /// <summary>
        /// The name a token stands for: its text as written.
        /// </summary>
        public virtual string ParseIdentifierName(SqlToken token)
        {
            return token.Value;
        }

        public virtual RebuildOptions GetRebuildOptions()
        {
            return rebuildOptions;
        }

        /// <summary>
        /// Writes this dialect's statements with these quoting and limit rules.
        /// </summary>
        public void SetRebuildOptions(RebuildOptions options)
        {
            rebuildOptions = options;
        }

        /// <summary>
        /// An identifier in the quotes of the rebuild options, or in [ ] when it needs them.
        /// </summary>
        internal string QuoteName(string name)
        {
            RebuildOptions options = GetRebuildOptions();
            return options != null ? options.QuoteIdentifier(name) : RebuildOptions.SQL.QuoteIfNeeded(name);
        }

        /// <summary>
        /// The name with each closing quote character doubled, ready to stand between the quotes;
        /// empty quotes leave it as it is.
        /// </summary>
        public virtual string EncodeIdentifier(string s, string startQuote, string endQuote)
        {
            if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(endQuote))
            {
                return s;
            }
            return s.Replace(endQuote, endQuote + endQuote);
        }

        /// <summary>
        /// Reads a term only this dialect knows at the current position; null leaves it to the
        /// engine's grammar, with no tokens consumed.
        /// </summary>
        public virtual SqlExpression ReadTerm(SqlTokenizer tokenizer)
        {
            return null;
        }

        /// <summary>
        /// Reads a select option of this dialect written right after SELECT [DISTINCT]; null when
        /// there is none.
        /// </summary>
        public virtual SqlExpression ReadOption(SqlTokenizer tokenizer)
        {
            return null;
        }

        /// <summary>
        /// The text of a select option read by ReadOption; null writes nothing.
        /// </summary>
        public virtual string WriteOption(SqlExpression expr)
        {
            return null;
        }

        /// <summary>
        /// A comparison operator of this dialect at the current position (not consumed), or null.
        /// </summary>
        public virtual string GetCustomCompareOp(SqlTokenizer tokenizer)
        {
            return null;
        }

        /// <summary>
        /// Row-limit text this dialect writes right after SELECT instead of the trailing
        /// LIMIT/OFFSET; null keeps LIMIT/OFFSET.
        /// </summary>
        public virtual string BuildLimitOffset(SqlExpression limit, SqlExpression offset)
        {
            return null;
        }

        /// <summary>
        /// ADD [COLUMN] definition | DROP [COLUMN] [IF EXISTS] name | ALTER [COLUMN] name
        /// [SET DATA] TYPE type | RENAME TO name | RENAME [COLUMN] name TO name |
        /// ADD [CONSTRAINT name] PRIMARY KEY/UNIQUE/CHECK | DROP CONSTRAINT name.
        /// </summary>
        public virtual AlterAction ParseAlterAction(SqlTokenizer tokenizer)
        {
            SqlToken token = tokenizer.NextToken();
            SqlAlterTableStatement context = new SqlAlterTableStatement(this);
            if (token.Equals("ADD"))
            {
                SqlToken next = tokenizer.LookaheadToken2();
                if (next.Equals("CONSTRAINT"))
                {
                    tokenizer.NextToken();
                    SqlTable name = ReservedNames.ParseObjectName(tokenizer, this);
                    return new AddConstraintAction(name, ReservedNames.ParseConstraint(tokenizer, context));
                }
                if (next.Equals("PRIMARY") || next.Equals("UNIQUE") || next.Equals("CHECK"))
                {
                    return new AddConstraintAction(ReservedNames.ParseConstraint(tokenizer, context));
                }
                bool columnKeyword = false;
                if (next.Equals("COLUMN"))
                {
                    tokenizer.NextToken();
                    columnKeyword = true;
                }
                bool ifNotExists = false;
                if (tokenizer.LookaheadToken2().Equals("IF"))
                {
                    tokenizer.NextToken();
                    tokenizer.EnsureNextToken("NOT");
                    tokenizer.EnsureNextToken("EXISTS");
                    ifNotExists = true;
                }
                SqlCollection<SqlColumnDefinition> definitions = new SqlCollection<SqlColumnDefinition>();
                definitions.Add(ParseColumnDefinition(tokenizer));
                return new AddColumnAction(definitions, columnKeyword, ifNotExists);
            }
            if (token.Equals("DROP"))
            {
                if (tokenizer.LookaheadToken2().Equals("CONSTRAINT"))
                {
                    tokenizer.NextToken();
                    return new DropConstraintAction(ReservedNames.ParseObjectName(tokenizer, this));
                }
                if (tokenizer.LookaheadToken2().Equals("COLUMN"))
                {
                    tokenizer.NextToken();
                }
                bool ifExists = false;
                if (tokenizer.LookaheadToken2().Equals("IF"))
                {
                    tokenizer.NextToken();
                    tokenizer.EnsureNextToken("EXISTS");
                    ifExists = true;
                }
                SqlCollection<SqlColumnDefinition> definitions = new SqlCollection<SqlColumnDefinition>();
                SqlColumnDefinition definition = new SqlColumnDefinition();
                definition.ColumnName = ParseIdentifierName(tokenizer.NextIdentifier());
                definitions.Add(definition);
                return new DropColumnAction(definitions, ifExists);
            }
            if (token.Equals("ALTER"))
            {
                if (tokenizer.LookaheadToken2().Equals("COLUMN"))
                {
                    tokenizer.NextToken();
                }
                SqlColumnDefinition definition = new SqlColumnDefinition();
                definition.ColumnName = ParseIdentifierName(tokenizer.NextIdentifier());
                if (tokenizer.LookaheadToken2().Equals("SET"))
                {
                    tokenizer.NextToken();
                    tokenizer.EnsureNextToken("DATA");
                }
                tokenizer.EnsureNextToken("TYPE");
                DataTypeDefinition type = DialectUtilities.ParseDataType(tokenizer, this);
                definition.DataType = type.GetDataType();
                if (type.GetFactors().Length > 0)
                {
                    definition.ColumnSize = type.GetFactors()[0];
                }
                if (type.GetFactors().Length > 1)
                {
                    definition.Scale = type.GetFactors()[1];
                }
                SqlCollection<SqlColumnDefinition> definitions = new SqlCollection<SqlColumnDefinition>();
                definitions.Add(definition);
                return new AlterColumnAction(definitions);
            }
            if (token.Equals("RENAME"))
            {
                if (tokenizer.LookaheadToken2().Equals("TO"))
                {
                    tokenizer.NextToken();
                    return new ReNameTableAction(new SqlTable(ParseIdentifierName(tokenizer.NextIdentifier())));
                }
                if (tokenizer.LookaheadToken2().Equals("COLUMN"))
                {
                    tokenizer.NextToken();
                }
                SqlGeneralColumn source = ReservedNames.ParseColumnName(tokenizer, this);
                tokenizer.EnsureNextToken("TO");
                return new ReNameColumnAction(source, new SqlGeneralColumn(ParseIdentifierName(tokenizer.NextIdentifier())));
            }
            tokenizer.Backtrack(token.Position < 0 ? tokenizer.CurrentPosition() : token.Position);
            return null;
        }

        /// <summary>
        /// The text of an ALTER TABLE action, starting with a space.
        /// </summary>
        public virtual string BuildAlterAction(AlterAction tableAction)
        {
            SqlBuilder builder = SqlBuilder.CreateBuilder(this);
            AddConstraintAction addConstraint = tableAction as AddConstraintAction;
            if (addConstraint != null)
            {
                string name = addConstraint.GetConstraintName() == null ? "" : " CONSTRAINT " + builder.BuildTableName(addConstraint.GetConstraintName());
                return " ADD" + name + " " + builder.BuildConstraint(addConstraint.GetTableConstraint());
            }
            DropConstraintAction dropConstraint = tableAction as DropConstraintAction;
            if (dropConstraint != null)
            {
                return " DROP CONSTRAINT " + builder.BuildTableName(dropConstraint.GetConstraintName());
            }
            AlterTableAction action = tableAction as AlterTableAction;
            if (action == null)
            {
                throw new DataAccessException("Dialect", "Unknown ALTER action " + tableAction.GetType().Name + ".");
            }
            SqlCollection<SqlColumnDefinition> definitions = action.GetColumnDefinitions();
            switch (action.GetAlterOption())
            {
                case SqlAlterOptions.ADD_COLUMN:
                    return " ADD" + (action.HasColumnKeyword() ? " COLUMN" : "") + (action.HasIfNotExistsForColumn() ? " IF NOT EXISTS" : "") + " " + BuildColumnDefinition(definitions.Get(0));
                case SqlAlterOptions.DROP_COLUMN:
                    return " DROP COLUMN" + (action.HasIfExistsForColumn() ? " IF EXISTS" : "") + " " + QuoteName(definitions.Get(0).ColumnName);
                case SqlAlterOptions.ALTER_COLUMN:
                    SqlColumnDefinition definition = definitions.Get(0);
                    return " ALTER COLUMN " + QuoteName(definition.ColumnName) + " TYPE " + DialectUtilities.AppendDataType(definition.DataType, definition.ColumnSize, definition.Scale);
                case SqlAlterOptions.RENAME_TABLE:
                    return " RENAME TO " + QuoteName(((ReNameTableAction)action).GetNameToTable().GetName());
                case SqlAlterOptions.RENAME_COLUMN:
                    ReNameColumnAction rename = (ReNameColumnAction)action;
                    return " RENAME COLUMN " + QuoteName(rename.GetSrcColumn().GetColumnName()) + " TO " + QuoteName(rename.GetNameToColumn().GetColumnName());
                case SqlAlterOptions.ADD_FOREIGN_KEY:
                    AddForeignKeyAction foreignKey = (AddForeignKeyAction)action;
                    return " ADD FOREIGN KEY (" + builder.BuildColumnNames(foreignKey.GetForeignKey()) + ") REFERENCES " + builder.BuildTableName(foreignKey.GetParentTable()) + " (" + builder.BuildColumnNames(foreignKey.GetParentColumns()) + ")";
            }
            throw new DataAccessException("Dialect", "Unknown ALTER option " + action.GetAlterOption() + ".");
        }

        public virtual SqlColumnDefinition ParseColumnDefinition(SqlTokenizer tokenizer)
        {
            return DialectUtilities.ParseColumnDefinition(tokenizer, null, this);
        }

        /// <summary>
        /// name type[(size[, scale])] [NOT NULL] [UNIQUE] [auto increment] [DEFAULT value].
        /// </summary>
        public virtual string BuildColumnDefinition(SqlColumnDefinition definition)
        {
            SqlTextBuilder buffer = new SqlTextBuilder();
            buffer.Append(QuoteName(definition.ColumnName)).Append(" ").Append(DialectUtilities.AppendDataType(definition.DataType, definition.ColumnSize, definition.Scale));
            if (!definition.IsNullable)
            {
                buffer.Append(" NOT NULL");
            }
            if (definition.IsUnique)
            {
                buffer.Append(" UNIQUE");
            }
            if (!string.IsNullOrEmpty(definition.AutoIncrement))
            {
                buffer.Append(" ").Append(definition.AutoIncrement);
            }
            if (!string.IsNullOrEmpty(definition.DefaultValue))
            {
                buffer.Append(" DEFAULT ").Append(definition.DefaultValue);
            }
            return buffer.ToString();
        }

        /// <summary>
        /// PRIMARY KEY (key columns), or empty when no column is a key.
        /// </summary>
        public virtual string BuildTableConstraint(SqlCollection<SqlColumnDefinition> definitions)
        {
            SqlTextBuilder buffer = new SqlTextBuilder();
            foreach (SqlColumnDefinition definition in definitions)
            {
                if (definition.IsKey)
                {
                    buffer.Append(buffer.Length() == 0 ? "PRIMARY KEY (" : ", ").Append(QuoteName(definition.ColumnName));
                }
            }
            return buffer.Length() == 0 ? "" : buffer.Append(")").ToString();
        }

        /// <summary>
        /// The text of one expression; dialects override it for the terms they write their own
        /// way.
        /// </summary>
        public virtual string WriteTerm(SqlExpression column)
        {
            return SqlBuilder.ActiveFor(this).WriteStandardTerm(column);
        }
    }
}
