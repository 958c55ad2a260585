/*
 * Renames repeated column aliases in a SELECT by appending the number of other columns that share
 * the alias and point at the same table, then stores each rebuilt column back in the collection.
 * Exceptions go to the shared error list, and columns renamed before one is thrown keep their new
 * aliases. Other query types are returned unchanged.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class FixUniqueAliasRule : NormalizationRule
	{
		private IList<Exception> errors;
		public FixUniqueAliasRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.FixUniqueAlias, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			try
			{
				FixUniqueAliasRule.FixAliases((SqlQueryStatement)statement);
			}
			catch (Exception value)
			{
				this.errors.Add(value);
			}
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
		private static SqlQueryStatement FixAliases(SqlQueryStatement statement)
		{
			if (typeof(SqlSelectStatement).IsAssignableFrom(statement.GetType()))
			{
				SqlSelectStatement sqlSelectStatement = (SqlSelectStatement)statement;
				SqlCollection<SqlColumn> columns = sqlSelectStatement.GetColumns();
				FixUniqueAliasRule.MakeAliasesUnique(columns, sqlSelectStatement.GetTable());
				sqlSelectStatement.SetColumns(columns);
				return sqlSelectStatement;
			}
			return statement;
		}
		private static void MakeAliasesUnique(SqlCollection<SqlColumn> columns, SqlTable table)
		{
			if (columns == null)
			{
				return;
			}
			// Columns are visited last to first, so a later duplicate is renamed before earlier
			// ones compare against it. For example, with three plain columns aliased id and no
			// tables, index 2 counts two matches and becomes id2. Index 1 then matches only index
			// 0 and becomes id1, and index 0 finds no match and stays id.
			int index = columns.Size() - 1;
			while (index >= 0)
			{
				SqlColumn sqlColumn = columns.Get(index);
				// Only non-wildcard general columns and formula columns are renamed, but any
				// aliased column counts as a match.
				if ((sqlColumn is SqlGeneralColumn && !(sqlColumn is SqlWildcardColumn)) || sqlColumn is SqlFormulaColumn)
				{
					string alias = sqlColumn.GetAlias();
					int duplicates = 0;
					if (alias != null)
					{
						for (int i = 0; i < columns.Size(); i++)
						{
							SqlColumn other = columns.Get(i);
							if (i != index)
							{
								if (other.GetAlias() != null)
								{
									bool matches = false;
									if (alias.Equals(other.GetAlias()))
									{
										// With a table on both sides, the two table aliases go to
										// StringHelper.n. With a table on one side, that table's
										// alias goes to StringHelper.n along with the main table's
										// alias. With neither, the equal alias alone counts.
										if (other.GetTable() != null && sqlColumn.GetTable() != null)
										{
											string firstAlias = other.GetTable().GetAlias();
											string secondAlias = sqlColumn.GetTable().GetAlias();
											if (StringHelper.n(firstAlias, secondAlias))
											{
												matches = true;
											}
										}
										else
										{
											if (other.GetTable() != null)
											{
												string firstAlias = other.GetTable().GetAlias();
												string secondAlias = table.GetAlias();
												if (StringHelper.n(firstAlias, secondAlias))
												{
													matches = true;
												}
											}
											else
											{
												if (sqlColumn.GetTable() != null)
												{
													string firstAlias = sqlColumn.GetTable().GetAlias();
													string secondAlias = table.GetAlias();
													if (StringHelper.n(firstAlias, secondAlias))
													{
														matches = true;
													}
												}
												else
												{
													matches = true;
												}
											}
										}
									}
									if (matches)
									{
										duplicates++;
									}
								}
							}
						}
					}
					if (duplicates > 0)
					{
						string newAlias = alias + duplicates;
						// The column is rebuilt, not edited. A general column keeps its table,
						// name and value expression, and a formula column keeps its name,
						// parameters and over clause.
						if (typeof(SqlGeneralColumn).IsAssignableFrom(sqlColumn.GetType()))
						{
							sqlColumn = new SqlGeneralColumn(sqlColumn.GetTable(), sqlColumn.GetColumnName(), newAlias, sqlColumn.GetValueExpr());
						}
						else
						{
							if (typeof(SqlFormulaColumn).IsAssignableFrom(sqlColumn.GetType()))
							{
								sqlColumn = new SqlFormulaColumn(sqlColumn.GetColumnName(), newAlias, ((SqlFormulaColumn)sqlColumn).GetParameters(), ((SqlFormulaColumn)sqlColumn).GetOverClause());
							}
						}
						columns.Set(index, sqlColumn);
					}
				}
				index--;
			}
		}
	}
}
