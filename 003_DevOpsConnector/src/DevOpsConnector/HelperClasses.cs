/*
 * Supplies the SQL Anywhere flavour of the generic SQL layer. SqlAnywhereProviderInfo reports the
 * provider name, hands out one shared SqlAnywhereDialect and that dialect's rebuild options, and
 * reports no catalog, schema or rebuild support. SqlAnywhereDialect turns four alter-table actions
 * and paging limits into SQL Anywhere text. It normalizes and quotes names through its static
 * DefaultRebuildOptions and passes every other alter action to the base Dialect.
 */
using System;
using EvdeFen.Sql;
using System.Data.Common;

namespace DevOpsConnector
{
	internal sealed class SqlAnywhereProviderInfo : DriverLoader
	{
		// Return data provider name.
		public override string GetProviderName()
		{
			return "Sap.Data.SQLAnywhere";
		}

		// Return SQL Dialect
		public override Dialect GetDialect()
		{
			return SqlAnywhereProviderInfo.dialect;
		}

		// Customized rebuild option.
		public override RebuildOptions GetRebuildOptions()
		{
			return SqlAnywhereProviderInfo.ProviderRebuildOptions;
		}

		/// <summary>
		/// This and the following overrides return null, 0 or false instead of a provider value, so
		/// this class supplies no prefix, suffix, quoting, sequence or type formatting of its own.
		/// </summary>
		public override string GetCatalogPrefix()
		{
			return null;
		}

		public override string GetSchemaPrefix()
		{
			return null;
		}

		public override string GetQuotePrefix()
		{
			return null;
		}

		public override string GetTableSuffix()
		{
			return null;
		}

		public override string GetRemarksText()
		{
			return null;
		}

		protected internal override int GetMaxIdentifierLength()
		{
			return 0;
		}

		public override string GetSequenceName()
		{
			return null;
		}

		public override string GetAutoIncrementClause()
		{
			return null;
		}

		public override string GetDefaultValueClause()
		{
			return null;
		}

		public override string FormatDataTypeName(bool flag, int size)
		{
			return null;
		}

		public override bool SupportsCatalogs()
		{
			return false;
		}

		public override bool SupportsSchemas()
		{
			return false;
		}

		public override bool SupportsRebuild()
		{
			return false;
		}

		public override string GetQuotedName(string first, string second)
		{
			return null;
		}

		/// <summary>
		/// Returns a new instance on each call, not the static DefaultProviderInfo held by
		/// SqlAnywhereSchemaProvider.
		/// </summary>
		protected internal override DriverLoader CreateProviderInfo()
		{
			return new SqlAnywhereProviderInfo();
		}

		private static Dialect dialect = new SqlAnywhereDialect();

		/// <summary>
		/// Reading SqlAnywhereDialect.DefaultRebuildOptions runs that class's static setup first,
		/// so this field is not null. Only the reference is copied, so reassigning either field
		/// later leaves the other pointing at the first object.
		/// </summary>
		public static RebuildOptions ProviderRebuildOptions = SqlAnywhereDialect.DefaultRebuildOptions;
	}

	internal sealed class SqlAnywhereDialect : Dialect
	{
		/// <summary>
		/// Handles alter column, drop column, rename table and rename column on an AlterTableAction
		/// and returns a fragment that starts with a space; any other option or action type goes to
		/// the base dialect.
		/// </summary>
		public override string BuildAlterAction(AlterAction action)
		{
			if (action is AlterTableAction)
			{
				AlterTableAction tableAction = (AlterTableAction)action;
				SqlAlterOptions option = tableAction.GetAlterOption();
				SqlCollection<SqlColumnDefinition> columns = ((AlterTableAction)action).GetColumnDefinitions();
				
				if (tableAction.GetAlterOption() == SqlAlterOptions.ALTER_COLUMN)
				{
					// If there are multiple alter column options specified, throw error.
					if (columns.Size() != 1)
					{
						throw new DataAccessException("SQLAnywhere", "Alter column action must have one column definition.");
					}
					
					SqlTextBuilder builder = new SqlTextBuilder();
					builder.Append(" ALTER");
					SqlColumnDefinition column = columns.Get(0);
					builder.Append(" ").Append(DefaultRebuildOptions.QuoteIdentifierWithDot(IdentifierHelper.Normalize(column.ColumnName, DefaultRebuildOptions)));
					builder.Append(" ").Append(DialectUtilities.AppendDataType(column.DataType, column.ColumnSize, column.Scale));
					return builder.ToString();
				}

				if (option == SqlAlterOptions.DROP_COLUMN)
				{
					// If there are multiple drop column options specified, throw error.
					if (columns.Size() != 1)
					{
						throw new DataAccessException("SQLAnywhere", "Drop column action must have one column definition.");
					}
					
					SqlTextBuilder builder = new SqlTextBuilder();
					builder.Append(" DROP");
					SqlColumnDefinition column = columns.Get(0);
					builder.Append(" ").Append(DefaultRebuildOptions.QuoteIdentifierWithDot(IdentifierHelper.Normalize(column.ColumnName, DefaultRebuildOptions)));
					return builder.ToString();
				}

				if (option == SqlAlterOptions.RENAME_TABLE)
				{
					// The option alone selects this branch, so the action must really be a
					// ReNameTableAction or the direct cast throws InvalidCastException; the
					// rename-column branch below relies on ReNameColumnAction in the same way.
					ReNameTableAction renameTable = (ReNameTableAction)tableAction;
					SqlTextBuilder builder = new SqlTextBuilder();
					builder.Append(" RENAME ");
					builder.Append(BuildTableName(renameTable.GetNameToTable()));
					return builder.ToString();
				}

				if (option == SqlAlterOptions.RENAME_COLUMN)
				{
					ReNameColumnAction renameColumn = (ReNameColumnAction)tableAction;
					SqlTextBuilder builder = new SqlTextBuilder();
					builder.Append(" RENAME");
					builder.Append(" ").Append(DefaultRebuildOptions.QuoteIdentifierWithDot(IdentifierHelper.Normalize(renameColumn.GetSrcColumn().GetColumnName(), DefaultRebuildOptions)));
					builder.Append(" TO ").Append(DefaultRebuildOptions.QuoteIdentifierWithDot(IdentifierHelper.Normalize(renameColumn.GetNameToColumn().GetColumnName(), DefaultRebuildOptions)));
					return builder.ToString();
				}
			}
			return base.BuildAlterAction(action);
		}
		
		// To achieve paging capbility.
		public override string BuildLimitOffset(SqlExpression limit, SqlExpression offset)
		{
			SqlTextBuilder builder = new SqlTextBuilder();
			if (limit != null)
			{
				builder.Append("TOP ").Append(limit.Evaluate().GetValueAsString(""));
				if (offset != null)
				{
					int start = StringUtil.ParseInt(offset.Evaluate().GetValueAsString(""), 0);
					if (start > 0)
					{
						start++;
						builder.Append(" START AT ").Append(start).Append(" ");
					}
				}
			}
			return builder.ToString();
		}
		
		// Builds a Table object, according to data source specific rules.
		private string BuildTableName(SqlTable table)
		{
			// A fresh SqlBuilder set to DefaultRebuildOptions quotes the new table name with the
			// same options used for column names.
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			builder.SetBuildOptions(DefaultRebuildOptions);
			return builder.BuildTable(table);
		}

		public static RebuildOptions DefaultRebuildOptions = new RebuildOptions("[{0}]", "?", false, true, false, false, false);
	}
}
