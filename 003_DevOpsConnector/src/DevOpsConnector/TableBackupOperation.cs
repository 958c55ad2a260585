/*
 * Backs up a table into a temporary copy and can restore it, moving through a state kept in the
 * BackupStrategy base. CreateBackup runs only in the idle state: it creates the backup table,
 * copies every row into it, and only then marks the state as backed up. RestoreFromBackup runs
 * only in the backed-up state: it empties the original table, copies the rows back, drops the
 * backup and returns to idle. Each failure is logged at level 2 with the table's full name and
 * rethrown unchanged.
 */
using System;
using System.Security.Cryptography;

using System.Data.SqlTypes;
using System.Data.Common;

using System.Net.Sockets;

using EvdeFen.Sql;
using System.Windows.Forms;

namespace DevOpsConnector {
	internal sealed class TableBackupOperation : BackupStrategy {		

		public TableBackupOperation(RealDbDataAccess connection, ILogger logger) : base(connection, logger) {

		}

		public override void CreateBackup(SqlTable sqlTable) {
			if(!HasFlag(StateIdle)) {
				return;
			}

			this.TempTable = CreateBackupTable(sqlTable);

			try {
				// The table returned by CreateTempTable replaces the one from CreateBackupTable,
				// so the copies and the restore use the created table.
				this.TempTable = Context.CreateTempTable(sqlTable, this.TempTable, true, null);

			} catch (Exception e) {
				Logger?.Log(2, "", "[" + Context.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to create the backup table of the '{0}' for backup. Error: {1}", new string[] { sqlTable.GetFullName(), StringUtil.GetExceptionMessage(e), "SQL ", "Transc", }, "SQL ", "Transc");
				throw;
			}

			try {
				SqlTableOperations.CopyRowsToTable(Context, sqlTable, TempTable);
				Mode = StateBackedUp;
			} catch (Exception e) {
				Logger?.Log(2, "", "[" + Context.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to merge the original table '{0}' to the backup table for backup. Error: {1}", new string[] { sqlTable.GetFullName(), StringUtil.GetExceptionMessage(e), "SQL ", "Transc", }, "SQL ", "Transc");
				throw;
			}
		}

		public override void RestoreFromBackup(SqlTable sqlTable) {
			if(!HasFlag(StateBackedUp)) {
				return;
			}

			try {
				SqlTableOperations.DeleteAllRows(Context, sqlTable);

			} catch (Exception e) {
				Logger?.Log(2, "", "[" + Context.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to clear rows of the original table '{0}'. Error: {1}", new string[] { sqlTable.GetFullName(), StringUtil.GetExceptionMessage(e), "SQL ", "Transc", }, "SQL ", "Transc");
				throw;
			}

			// If this copy fails after the rows were deleted, Mode stays backed up, so a later
			// RestoreFromBackup call runs again against the same backup table.
			try {
				SqlTableOperations.CopyRowsToTable(Context, TempTable, sqlTable);

				DropBackup(sqlTable);

				Mode = StateIdle;

			} catch (Exception e) {
				Logger?.Log(2, "", "[" + Context.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to merge the backup table back to the original table '{0}' for restoration. Error: {1}", new string[] { sqlTable.GetFullName(), StringUtil.GetExceptionMessage(e), "SQL ", "Transc", }, "SQL ", "Transc");
				throw;
			}
		}

	}
}
