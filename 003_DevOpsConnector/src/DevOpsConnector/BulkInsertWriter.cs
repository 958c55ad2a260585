/*
 * Loads a result set into a target table by way of a staging table. Write derives the staging
 * name, recreates that table, and streams rows into it through the inherited g and y helpers. It
 * then merges the staging table into the target and drops whatever staging table remains, all
 * while holding the lock on att.a(). The merge either copies rows into an existing target or
 * renames the staging table to the target's name. When att.xH returns an object, Write keeps it in
 * the atv field, and the FillTable override passes each buffered DataTable to it instead of using
 * the base adapter path.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using EvdeFen.Sql;

namespace DevOpsConnector
{
	internal sealed class BulkInsertWriter : BulkLoaderBase
	{

		// Constructors.
		public BulkInsertWriter(RealDbDataAccess fb, ILogger logger, int tableType) : base(fb, logger, tableType)
		{
		}
			
		/**
         * BulkCopy Mode.
		 */
		public override MergeResult Write(IResultSet rs, SqlTable table, ColumnInfo[] keyColumns, int[] columnIndexes, MergeOptions options)
		{
			MergeResult transferRowResult;

            DbCommand insertCommand = null;
            // options.k supplies the staging suffix. When StringUtil.QL returns true for it, the
            // fixed default suffix is used instead.
            string tmpTableName = options.k;
            if (StringUtil.QL(tmpTableName))
            {
                tmpTableName = "evdefen_d_temp"; // Default prefix.
            }

            SqlTable tmpTable = null;
            // Only when the schema is empty does the name stay table-based; with a schema, the
            // schema is folded into the name as well. For schema "dbo", table "demo" and the
            // default suffix, the result is "dbo_demo_evdefen_d_temp".
            if (StringUtil.QL(table.GetSchema()))
            {
                // In this branch, table "demo" with the default suffix gives
                // "demo_evdefen_d_temp", created in the target's own catalog and schema.
                tmpTable = new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + "_" + tmpTableName);
            }
            else
            {
                tmpTable = new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetSchema() + "_" + table.GetName() + "_" + tmpTableName);
            }

            // The outer finally disposes the command however Write exits. The inner catch logs the
            // failure and rethrows the original exception unchanged.
            try
            {
                try
                {
                    if (this.T != null)
                    {
                        this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Begin to transfer rows into the table {0}.", new String[] {
                                                                                                                                    table.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                              }, "SQL ", "Bulk  ");
                    }
                    // Everything from staging-table creation to its cleanup runs while holding
                    // this lock. Other code locking the same object waits until this load has
                    // merged and the staging table is gone.
                    lock (att.a())
                    {
                        // To ensure creating temp table successfully, forcely drop the temp.table when exists.
                        tmpTable = CreateTemporaryTable(tmpTable, keyColumns, true, options); // Automatically create the temporary table.
                        // g yields both the command and, through the out parameter, the DataTable
                        // that rows are buffered in. Both are passed together to y below.
                        insertCommand = g(tmpTable, keyColumns, columnIndexes, out DataTable dataTable, options);

                        // Set the batch size.
                        MergeOptions sqlBuilderOption = options.R();
                        // A negative s on the object returned by options.R() is raised to 0 before
                        // that object is handed to y.
                        if (sqlBuilderOption.s < 0)
                        {
                            sqlBuilderOption.s = 0;
                        }

                        // atv is kept in a field so FillTable can reach it. When xH returns null,
                        // FillTable falls back to the base implementation for this load.
                        atv = att.xH(options);
                        if (atv != null)
                        {
                            // xB and xe receive the staging table and the selected mapped columns,
                            // not the final target.
                            atv.xB(tmpTable);            // Target table name.
                            atv.xe(SqlTableOperations.SelectColumns(keyColumns, columnIndexes)); // Target column names.

                            if (this.T != null)
                            {
                                this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Use the BulkCopy mode to insert data to temporary table {0}", new String[] {atv.xB(), "SQL ", "Bulk  "
                                                                                                             }, "SQL ", "Bulk  ");
                            }
                        }

                        try
                        {
                            // xp and xx bracket the row transfer on the staging table. The finally
                            // makes xx run even when y throws.
                            att.xp(tmpTable);
                            transferRowResult = y(insertCommand, dataTable, rs, keyColumns, columnIndexes, sqlBuilderOption);
                        }
                        finally
                        {
                            att.xx(tmpTable);
                        }

                        if (this.T != null)
                        {
                            // A null result from y is logged as 0 rows.
                            this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "{0} row(s) is inserted into the temporary table {1}", new String[] {transferRowResult == null ? "0" : transferRowResult.a + "",
                                                                                                                                                              tmpTable.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                                                    }, "SQL ", "Bulk  ");
                        }

                        // merge table.
                        MergeTemporaryTable(tmpTable, table, rs.GetMetadata(), options); // Update the table.

                        // This message reuses the staging count, because the merge step reports no
                        // row total of its own.
                        if (this.T != null)
                        {
                            this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "{0} row(s) is inserted into the table {1}.", new String[] { transferRowResult == null ? "0" : transferRowResult.a + "",
                                                                                                                                                              table.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                                                    }, "SQL ", "Bulk  ");
                        }
                        if (tmpTable != null)
                        {
                            try
                            {
                                // The existence check matters because a merge that renamed the
                                // staging table leaves nothing under the staging name. After a
                                // copy merge, the staging table is still present and is dropped
                                // here.
                                if (SqlTableOperations.TableExists(att, tmpTable))
                                {
                                    SqlTableOperations.DropTable(att, tmpTable);
                                }
                                if (this.T != null)
                                {
                                    this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "The temporary table {0} is deleted.", new String[] {
                                                                                                                                        tmpTable.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                                 }, "SQL ", "Bulk  ");
                                }
                            }
                            catch (Exception e)
                            {
                                // A cleanup failure is only a warning. The rows are already
                                // merged, so Write still returns the count.
                                if (this.T != null)
                                {
                                    this.T.Log(RealDbDataAccess.WarningLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "Unable to delete the temporary table: {0}. Error: {1}", new String[] {tmpTable.GetFullName('[', ']'), StringUtil.LD(e),
                                                                                                                                                       "SQL ", "Bulk  "
                                                                                                                                         }, "SQL ", "Bulk  ");
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {

                    if (this.T != null)
                    {
                        // Logged at the info level with the tags written inline, then rethrown so
                        // the caller sees the original exception.
                        this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] [Insert Temporary Table Mode] ", "Unable to transfer rows. " + StringUtil.LD(e),
                                                                                           "SQL ", "Bulk  ");
                    }
                    throw;
                }
            }
            finally
            {
                if (insertCommand != null)
                {
                    insertCommand.Dispose();
                }
            }
			// If y returned null, the caller still receives an empty MergeResult rather than null.
			if (transferRowResult == null) transferRowResult = new MergeResult(); // Default.
            return transferRowResult;
		}

		protected internal override String BuildInsertSql(SqlTable table, ColumnInfo[] columnInfos, int[] columnIndexes, MergeOptions options)
		{
			SqlCollection<SqlColumn> updateColumns = new SqlCollection<SqlColumn>();

			// Ignore all the key columns.
			for (int i = 0; i < columnInfos.Length; ++i)
			{
				if (columnIndexes[i] == -1)
				{
					continue;
				}

				// Ex) INSERT INTO demo(id, name) VALUES(@p1, @p2);
                SqlGeneralColumn updateColumn = new SqlGeneralColumn(columnInfos[columnIndexes[i]].GetColumnName(), new SqlValueExpression("@p" + (i + 1)));
				updateColumns.Add(updateColumn);
			}
            // A null dialect is passed, and the final text comes from att.ResolveStatementText, as
            // DeleteWriter also does.
            SqlInsertStatement insert = new SqlInsertStatement((Dialect)null);
			insert.SetTable(table);
			insert.SetColumns(updateColumns);
			String insertCommand = att.ResolveStatementText(insert);

			return insertCommand;
		}

		/// <summary>
		/// Without atv, the base adapter path handles the batch. Otherwise atv.xi receives the
		/// transaction and atv.xQ receives the DataTable. The reported count is the number of
		/// buffered rows, so 500 buffered rows give a = 500. The rows are cleared in the finally
		/// even when a call throws, so the next batch starts from an empty table.
		/// </summary>
		protected internal override MergeResult FillTable(DbDataAdapter adapter, DbTransaction transaction, DataTable dataTable)
		{
			if (atv == null)
			{
				return base.FillTable(adapter, transaction, dataTable);
			}

			try
			{
				MergeResult result = new MergeResult(); // Return value.

				atv.xi(transaction); // Set DbTransaction.
				atv.xQ(dataTable); // Set source data.

				// Row count of the data table object.
				result.a = dataTable.Rows.Count;

				return result;
			}
			finally
			{
				// Clear the table.
				dataTable.Rows.Clear();
			}
		}

		/// <summary>
		/// Values fill the DataTable's columns by position, so the array must follow the column
		/// order of the DataTable that g produced.
		/// </summary>
		protected internal override void AddRow(DataTable dataTable, object[] objects)
		{
			dataTable.Rows.Add(objects);
		}

		// Private Methods.

		private SqlTable CreateTemporaryTable(SqlTable table, ColumnInfo[] columnInfos, bool dropTable, MergeOptions options)
		{
			// With dropTable set, a staging table left under the same name is removed first. A
			// failed drop is only logged as a warning, and this.D.I is still called afterwards.
			if (dropTable) // Make sure against a crash of the previous execution.
			{
				try
				{
					if (SqlTableOperations.TableExists(att, table))
					{
						SqlTableOperations.DropTable(att, table);
					}
					if (this.T != null)
					{
						this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "The temporary table {0} was dropped.", new String[] {
                                                                                                                                   table.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                             }, "SQL ", "Bulk  ");
                    }
				}
				catch (Exception)
				{
					if (this.T != null)
					{
						this.T.Log(RealDbDataAccess.WarningLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Unable to drop the temporary table {0}.", new String[] {
                                                                                                                                                  table.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                                    }, "SQL ", "Bulk  ");
                    }
				}
			}

			this.D.I(table, columnInfos, options);

			if (this.T != null)
			{
				this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "The temporary table {0} was created.", new String[] {
                                                                                                                          table.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                    }, "SQL ", "Bulk  ");
            }
			// The same table object is returned unchanged.
			return table;
		}

        /// <summary>
        /// When options.bwi is true, the whole merge runs inside one transaction, including any
        /// drop or row deletion on the target. The transaction is committed at the end, or rolled
        /// back on any exception before the exception is rethrown.
        /// </summary>
        private void MergeTemporaryTable(SqlTable tempTable, SqlTable orgTable, ColumnInfo[] resultColumns, MergeOptions options)
		{
			ColumnInfo[] columnInfos;

            if (options.bwi)
            {
                att.BeginTransaction();
            }

            // A failed column lookup is treated like a missing target, which sends the staging
            // table down the rename path.
            try
            {
                columnInfos = att.GetColumns(orgTable.GetCatalog(), orgTable.GetSchema(), orgTable.GetName());
            }
            catch (System.Exception)
            {
                columnInfos = null;
            }
			
			try
			{
                // The target counts as existing only when at least one column came back. An empty
                // array also selects the rename path.
                bool orgTableExists = (columnInfos != null && columnInfos.Length > 0);

				if (orgTableExists)
				{
					// When options.d(1) and options.n(1) both return true, the target is dropped
					// and orgTableExists is cleared. The rename branch below then puts the staging
					// table, with its structure and only the loaded rows, in the target's place.
					if (options.d(1) && options.n(1)) // Optimize.
					{
                        SqlTableOperations.DropTable(att, orgTable); // Drop the table to decrease time.
                        orgTableExists = false;

                        if (this.T != null)
						{
                            this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Drop table {0}", new String[] {
                                                                                                                                    orgTable.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                              }, "SQL ", "Bulk  ");
                        }
					}
					else if (options.d(2) && options.y(1))
					{
						// Otherwise, when options.d(2) and options.y(1) both return true, the
						// target keeps its structure but its rows are deleted before the copy
						// below.
						SqlTableOperations.DeleteAllRows(att, orgTable);
						if (this.T != null)
						{
							this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Truncate table {0}", new String[] {
                                                                                                                                       orgTable.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                                 }, "SQL ", "Bulk  ");
                        }
					}
				}

                if (orgTableExists)
				{
					// this.D.h is called with the target, the result-set metadata and the target's
					// current columns only when options.d(1) is true, and always before the copy.
					if (options.d(1))
					{
						this.D.h(orgTable, resultColumns, columnInfos, options);
					}
					if (this.T != null)
					{
						this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Ensure the schema for the table {0}", new String[] {
                                                                                                                                                   orgTable.GetFullName('[', ']'),
                                                                                                                                                   "SQL ", "Bulk  "
                                                                                                                                             }, "SQL ", "Bulk  ");
                    }
					// The copy leaves the staging table in place, and Write drops it afterwards.
					SqlTableOperations.CopyRowsToTable(att, tempTable, orgTable); // Copy the temp table rows into the table.
					if (this.T != null)
					{
						this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "Copy table rows from table {0} to {1}", new String[] {
                                                                                                                                         tempTable.GetFullName('[', ']'),
                                                                                                                                         orgTable.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                                   }, "SQL ", "Bulk  ");
                    }
				}
				else // Table not exists. Rename the temp table.
				{
					// The rename moves the staging table with all its rows to the target name, so
					// nothing remains under the staging name for Write to drop.
					SqlTableOperations.RenameTable(att, tempTable, orgTable); // Rename temp table to the org table.
					if (this.T != null)
					{
						this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "Rename table {0} to {1}", new String[] {
                                                                                                                                   tempTable.GetFullName('[', ']'),
                                                                                                                                   orgTable.GetFullName('[', ']'), "SQL ", "Bulk  "
                                                                                                                             }, "SQL ", "Bulk  ");
                    }
				}

                if (options.bwi)
                {
                    att.CommitTransaction();
                }
            }
            catch (System.Exception)
			{
                if (options.bwi)
                {
                    att.RollbackTransaction();
                }
				throw;
			}
		}
	}
}
