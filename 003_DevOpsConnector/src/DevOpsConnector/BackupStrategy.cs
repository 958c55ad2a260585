/*
 * Backs up a table by renaming it aside rather than copying it, and tracks the backup through a
 * two-value Mode. A caller runs CreateBackup first, which moves the table to the name
 * CreateBackupTable derives. Later it runs either RestoreFromBackup, which renames the backup back
 * over whatever took the table's place, or DropBackup, which discards it. Each step checks Mode
 * first, so an out-of-order call returns without touching the database. Mode changes only after
 * the SQL step succeeds.
 */
using System;
using System.Data.Common;
using System.Transactions;
using EvdeFen.Sql;

namespace DevOpsConnector
{
	/**
	 * Mirror Mode. Just backup and restore methods are implemented. 
	 * The insert mode must specify in the sub class implements.
	 */
	internal abstract class BackupStrategy
	{
		/// <summary>
		/// The two states use separate bits, so HasFlag can test Mode with a bitwise AND. Every
		/// assignment to Mode in these classes sets it to one of these two values.
		/// </summary>
		public static readonly int StateIdle = 1;
		public static readonly int StateBackedUp = 2;

		// Variables.
		protected internal RealDbDataAccess Context;
		protected internal ILogger Logger;
		protected internal int Mode;
		/// <summary>
		/// Only DropBackup fills TempTable, lazily from its argument when it is still null. Once
		/// set, it is reused on later calls even if a different table is passed.
		/// </summary>
		protected internal SqlTable TempTable; // Reserve for the backup table object.

		public abstract void CreateBackup(SqlTable p0);
		public abstract void RestoreFromBackup(SqlTable p0);

		public BackupStrategy(RealDbDataAccess u, ILogger b)
		{
			this.Context = u;
			this.Logger = b;
			// Starting idle lets the first CreateBackup proceed, while DropBackup and
			// RestoreFromBackup return at once until a backup exists.
			this.Mode = BackupStrategy.StateIdle;
		}

		/// <summary>
		/// A failed drop is logged and swallowed, and Mode stays at StateBackedUp, so a later call
		/// can retry the drop.
		/// </summary>
		public void DropBackup(SqlTable table) 
		{
			if (!HasFlag(StateBackedUp))
			{
				return;
			}

			if (TempTable == null)
			{
				TempTable = CreateBackupTable(table);
			}

			// Drop the backup table.
			try
			{
				SqlTableOperations.DropTable(Context, TempTable);
				this.Mode = BackupStrategy.StateIdle;
			}
			catch (Exception e)
			{
				if (Logger != null)
				{
					// Placeholders {0} to {3} are filled from the four-element array in order: the
					// table name, the error text, then the two tag strings.
					this.Logger.Log(2, "", "[" + Context.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to drop the backup table of '{0}'. Error: {1}", new string[] {
                                                                         table.GetFullName(), StringUtil.LD(e),  "SQL ",
                                                                         "Transc"
                                                                     }, "SQL ", "Transc");
                }
			}
		}

		/// <summary>
		/// Example: with Mode 2, HasFlag(1) computes 1 &amp; 2 = 0 and returns false, while
		/// HasFlag(2) computes 2 &amp; 2 = 2 and returns true.
		/// </summary>
		public bool HasFlag(int oldmode)
		{
			return (oldmode & Mode) > 0;
		}
		/// <summary>
		/// The backup keeps the catalog and schema and gets a suffix, so table "demo" becomes
		/// "demo_evdefen_backup_table_". Because the name depends only on the table, create,
		/// restore and drop all find the same backup without storing it.
		/// </summary>
		protected internal static SqlTable CreateBackupTable(SqlTable table)
		{
			return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + "_evdefen_backup_table_");
		}

	}

	// Rename Mode.
	internal sealed class TableBackupStrategy : BackupStrategy
	{
		// Constructors.
		public TableBackupStrategy(RealDbDataAccess fb, ILogger logger) : base(fb, logger)
		{
		}

		public override void CreateBackup(SqlTable table)
		{
			// Only an idle strategy backs up, so a second call while backed up returns instead of
			// overwriting the existing backup.
			if (!HasFlag(BackupStrategy.StateIdle))
			{
				return;
			}

			SqlTable backupTable = BackupStrategy.CreateBackupTable(table);

			// Drop the backup table.
			try
			{
				// Clears a backup table left under the derived name so the rename can use that
				// name. A failure here is logged at level 5 and ignored; the rename below then
				// decides the outcome.
				SqlTableOperations.DropTable(Context, backupTable); // Drop the destination.
			}
			catch (Exception e)
			{
				if (Logger != null)
				{
					this.Logger.Log(5, "", "[" + Context.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to drop the table '{0}' for backup. Error: {1}", new string[] {
                                                                         table.GetFullName(), StringUtil.LD(e),  "SQL ",
                                                                         "Transc"
                                                                     }, "SQL ", "Transc");
                }
			}
			try { 
			 	SqlTableOperations.RenameTable(Context, table, backupTable); // Rename the table.
				// Set only after the rename succeeds. If the rename throws, Mode stays idle and
				// the exception reaches the caller after being logged.
				this.Mode = BackupStrategy.StateBackedUp;
			}
			catch (Exception e)
			{
				if (Logger != null)
				{
					this.Logger.Log(2, "", "[" + Context.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to rename the table '{0}' for backup. Error: {1}", new string[] {
                                                                         table.GetFullName(), StringUtil.LD(e),  "SQL ",
                                                                         "Transc"
                                                                     }, "SQL ", "Transc");
                }
				throw;
			}
		}

		public override void RestoreFromBackup(SqlTable table)
		{
			if (!HasFlag(BackupStrategy.StateBackedUp))
			{
				return;
			}

			// Drop the modified table.
			try
			{
				// The modified table must be gone before the backup can take its name. A failure
				// here is tolerated, since the table may never have been created; if it is still
				// there, the rename below fails and rethrows.
				SqlTableOperations.DropTable(Context, table); // Drop the destination.
			}
			catch (Exception e)
			{
				if (Logger != null)
				{
					this.Logger.Log(5, "", "[" + Context.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to drop the table '{0}' for restoration. Error: {1}", new string[] {
                                                                         table.GetFullName(), StringUtil.LD(e),  "SQL ",
                                                                         "Transc"
                                                                     }, "SQL ", "Transc");
                }
			}

			SqlTable backupTable = BackupStrategy.CreateBackupTable(table);

			try {
				SqlTableOperations.RenameTable(Context, backupTable, table); // Rename the table.
				// Mode returns to idle only when the rename succeeds. If it throws, Mode stays
				// backed up and the backup table keeps its suffixed name.
				this.Mode = BackupStrategy.StateIdle;
			} catch (Exception e) {
				if (Logger != null) {
					this.Logger.Log(2, "", "[" + Context.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to rename the backup table back to the table '{0}' for restoration. Error: {1}", new string[] {
                                                                         table.GetFullName(), StringUtil.LD(e),  "SQL ",
                                                                         "Transc"
                                                                     }, "SQL ", "Transc");
                }
				throw;
			}		
		}
	}

}
