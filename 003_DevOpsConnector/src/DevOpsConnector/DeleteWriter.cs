/*
 * Deletes, or in soft-delete mode updates, the target rows that equal each incoming row on its
 * mapped columns. Write runs the inherited g and y helpers directly against the target table, with
 * no staging table. It holds the att.a() lock and places att.xp and att.xx around the transfer.
 * The command is disposed in a finally. BuildDeleteSql supplies the statement that g and y use for
 * each row.
 */
using EvdeFen.Sql;
using System;
using System.Data.Common;

namespace DevOpsConnector
{
	internal sealed class DeleteWriter : BulkLoaderBase
    {
        // Constructors.
        public DeleteWriter(RealDbDataAccess fb, ILogger logger, int tableType) : base(fb, logger, tableType)
		{
		}
			
		/**
         * BulkCopy Mode.
		 */
		public override MergeResult Write(IResultSet rs, SqlTable table, ColumnInfo[] keyColumns, int[] columnIndexes, MergeOptions options)
		{
			MergeResult transferResult;

            DbCommand insertCommand = null;

			try {
				lock (att.a()){
					insertCommand = g(table, keyColumns, columnIndexes, out System.Data.DataTable dataTable, options);

					// Set the batch size.
					MergeOptions sqlBuilderOption = options.R();
					// A negative s on the options.R() result is raised to 0, as in
					// BulkInsertWriter.
					if (sqlBuilderOption.s < 0) {
						sqlBuilderOption.s = 0;
					}

					try {
						att.xp(table);
						// The finally around this call makes att.xx run even when y throws.
						transferResult = y(insertCommand, dataTable, rs, keyColumns, columnIndexes, sqlBuilderOption);
					} finally {
						att.xx(table);
					}
				}
			} finally {
				if (insertCommand != null) insertCommand.Dispose();
			}

			// A null result from y becomes an empty MergeResult, so callers never receive null.
			if (transferResult == null) transferResult = new MergeResult(); // Default.
			return transferResult;
		}

		protected internal override String BuildDeleteSql(SqlTable table, ColumnInfo[] columnInfos, int[] columnIndexes, MergeOptions options)
		{
            SqlConditionNode whereColumns = null;

            for (int i = 0; i < columnInfos.Length; ++i)
			{
				if (columnIndexes[i] == -1)
				{
					continue;
				}

				ColumnInfo bind = columnInfos[columnIndexes[i]];
				// Ex) DELETE FROM demo WHERE id = @p1

                // Although there is no key column, build the delete sql statement use all columns.
                if (whereColumns == null)
				{
                    whereColumns = new SqlCriteria(new SqlGeneralColumn(bind.GetColumnName()), ComparisonType.EQUAL, new SqlValueExpression("@p" + (i + 1)));
                }
                else
				{
                    whereColumns = new SqlCondition(whereColumns, SqlLogicalOperator.And, new SqlCriteria(new SqlGeneralColumn(bind.GetColumnName()), ComparisonType.EQUAL, new SqlValueExpression("@p" + (i + 1))));

				}
			}

            String expr;

            // If every index is -1 the condition stays null. Such a statement would have no
            // WHERE clause and apply to every row of the table, so it is refused.
            if (whereColumns == null)
            {
                throw new InvalidOperationException("No mapped column is available to build the delete condition.");
            }

            // When StringUtil.yr returns true for options.bwm and "SoftDelete", the same condition
            // drives an UPDATE of _cdatasync_deleted instead of a DELETE, so matched rows stay in
            // the table.
            if (StringUtil.yr(options.bwm, "SoftDelete"))
            {
                SqlUpdateStatement update = new SqlUpdateStatement((Dialect)null);
                update.SetTable(table);
                SqlCollection<SqlColumn> updateColumns = new SqlCollection<SqlColumn>();
                // The assigned value is the result of att.ConvertTimeValue(true, 3, 0) passed
                // through StringUtil.Tv, tagged as BOOLEAN.
                SqlExpression value = new SqlValueExpression(SqlValueType.BOOLEAN, StringUtil.Tv(att.ConvertTimeValue(true, 3, 0)));
                SqlColumn updateColumn = new SqlGeneralColumn("_cdatasync_deleted", value);
                updateColumns.Add(updateColumn);
                update.SetColumns(updateColumns);
                update.SetCriteria(whereColumns);

                expr = att.ResolveStatementText(update);

            }
            else {

                SqlDeleteStatement sdelete = new SqlDeleteStatement((Dialect)null);
                sdelete.SetTable(table);

                sdelete.SetCriteria(whereColumns);

                expr = att.ResolveStatementText(sdelete);
            }
		    return expr;
		}
    }
}
