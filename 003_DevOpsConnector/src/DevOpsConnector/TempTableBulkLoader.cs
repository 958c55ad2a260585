/*
 * Stages rows in a temporary table and then merges them into the real destination. ExecuteTransfer
 * first derives a temp-table name under the sync-root lock. It then creates the temp table from
 * either the source metadata or the destination table, and loads it through TransferRows, using a
 * bulk copy when one is available. Still under the lock, it calls ApplyMerge to move the rows into
 * the target. The finally drops the temp table after the lock is released and disposes the
 * command. ApplyMerge is virtual: MergeTempTableLoader keeps the whole staging path and only
 * replaces the merge step.
 */
using System ; 
using System.Data.Common ; 
using EvdeFen.Sql ; 
using System.Data ; 
namespace DevOpsConnector
{
	internal class TempTableBulkLoader : BulkLoaderBase
	{
		// constructors
		public TempTableBulkLoader ( RealDbDataAccess access , ILogger logger , int setting ): base ( access , logger , setting ) { }
		
		// methods
		public override MergeResult ExecuteTransfer ( IResultSet source , SqlTable table , ColumnInfo[] columns , int[] columnMap , MergeOptions options ) 
		{	
			MergeResult result = null ; 
			DbCommand command = null ; 
			// tempTable stays null until a name is composed. The finally uses it to decide whether
			// a drop is attempted.
			SqlTable tempTable = null ; 
			try
			{
				try
				{
					#region Debug
					if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] " , "Begin to transfer rows into the table {0}." , new string [ ] { table . GetFullName ( '[' , ']' ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
					#endregion
					
					object syncRoot ; 
					lock ( syncRoot = DbAccess . GetSyncRoot ( ) )
					{
						string suffix = options . TempTableSuffix ; 
						// An empty or null TempTableSuffix falls back to the built-in suffix.
						if ( StringUtil . IsNullOrEmpty ( suffix ) ) suffix = "evdefen_d_temp" ; 
						// Without a schema, the name is table_suffix. With a schema, the schema is
						// also folded into the name, e.g. schema dbo, table Orders, suffix s gives
						// dbo_Orders_s in schema dbo.
						if ( StringUtil . IsNullOrEmpty ( table . GetSchema ( ) ) ) tempTable = new SqlTable ( table . GetCatalog ( ) , table . GetSchema ( ) , table . GetName ( ) + "_" + suffix ) ; 
						else tempTable = new SqlTable ( table . GetCatalog ( ) , table . GetSchema ( ) , table . GetSchema ( ) + "_" + table . GetName ( ) + "_" + suffix ) ; 
						// ShortenTableName returns the table that is used from here on for
						// creation, loading, merge and drop.
						tempTable = DbAccess . ShortenTableName ( tempTable , true ) ; 
						// With UseSourceMetadata, the temp table is shaped from the source
						// metadata and loaded through an identity map. Otherwise it is created
						// from the destination table and loaded through the caller's columns and
						// columnMap.
						if ( options . UseSourceMetadata ) 
						{
							tempTable = RecreateTempTable ( tempTable , source . GetMetadata ( ) , options ) ; 
						
							#region Debug
							if ( Logger != null ) Logger . Log ( RealDbDataAccess . WarningLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] " , "The temporary table {0} was created by source metadata. " , new string [ ] { tempTable . GetFullName ( '[' , ']' ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
							#endregion
						
							command = CreateUpsertCommand ( tempTable , source . GetMetadata ( ) , CreateIdentityMap ( source . GetMetadata ( ) ) , out DataTable rows , options ) ; 
							MergeOptions batchOptions = options . Clone ( ) ; 
							// Here a negative CommitInterval becomes BatchSize * 500, e.g. a batch
							// size of 100 gives 50,000. The direct loaders use 0 instead.
							if ( batchOptions . CommitInterval < 0 ) batchOptions . CommitInterval = batchOptions . BatchSize * 500 ; 
							
							BulkCopy = DbAccess . CreateBulkCopy ( options ) ; 
							if ( BulkCopy != null )
							{
								BulkCopy . DestinationTable ( tempTable ) ; 
								BulkCopy . SetColumns ( source . GetMetadata ( ) ) ; 
								#region Debug
								if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] " , "Use the BulkCopy mode to insert data to temporary table {0}" , new string [ ] { BulkCopy . DestinationTable ( ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
								#endregion
							}
								
							try 
							{ 
								DbAccess . BeginBulkLoad ( tempTable ) ; 
								result = TransferRows ( command , rows , source , source . GetMetadata ( ) , CreateIdentityMap ( source . GetMetadata ( ) ) , batchOptions ) ; 
							}
							finally 
							{ 
								DbAccess . EndBulkLoad ( tempTable ) ; 
							}
						}
						else
						{
							// CreateTempTable takes the destination as template and the proposed
							// name. Its returned table replaces tempTable.
							tempTable = DbAccess . CreateTempTable ( table , tempTable , true , options ) ; 
							#region Debug
							if ( Logger != null ) Logger . Log ( RealDbDataAccess . WarningLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] " , "The temporary table {0} was created by destination metadata. " , new string [ ] { tempTable . GetFullName ( '[' , ']' ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
							#endregion
						
							command = CreateUpsertCommand ( tempTable , columns , columnMap , out DataTable rows , options ) ; 
							MergeOptions batchOptions = options . Clone ( ) ; 
							if ( batchOptions . CommitInterval < 0 ) batchOptions . CommitInterval = batchOptions . BatchSize * 500 ; 
							
							BulkCopy = DbAccess . CreateBulkCopy ( options ) ; 
							if ( BulkCopy != null )
							{
								BulkCopy . DestinationTable ( tempTable ) ; 
								BulkCopy . SetColumns ( SqlTableOperations . SelectColumns ( columns , columnMap ) ) ; 
								#region Debug
								if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] " , "Use the BulkCopy mode to insert data to temporary table {0}" , new string [ ] { BulkCopy . DestinationTable ( ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
								#endregion
							}
								
							try 
							{ 
								DbAccess . BeginBulkLoad ( tempTable ) ; 
								result = TransferRows ( command , rows , source , columns , columnMap , batchOptions ) ; 
							}
							finally 
							{ 
								DbAccess . EndBulkLoad ( tempTable ) ; 
							}
						}
				
						#region Debug
						if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] " , "{0} row(s) is inserted into the temporary table {1}" , new string [ ] { ( result == null ? "0" : "" + result . RowCount ) , tempTable . GetFullName ( '[' , ']' ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
						#endregion
				
						// The merge runs only after loading has finished and EndBulkLoad has been
						// called, and still inside the lock.
						ApplyMerge ( tempTable , table , options ) ; 
						#region Debug
						if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] " , "Merge rows from table {0} to {1}" , new string [ ] { tempTable . GetFullName ( '[' , ']' ) , table . GetFullName ( '[' , ']' ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
						#endregion
					}
					
					#region Debug
					if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] " , "{0} row(s) is inserted/updated into the table {1}." , new string [ ] { ( result == null ? "0" : "" + result . RowCount ) , table . GetFullName ( '[' , ']' ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
					#endregion
				}
				catch ( Exception ex ) 
				{
					#region Debug
					if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[SQL |Bulk  ] [Temporary Table Mode] " , "Unable to transfer rows. " + StringUtil . GetErrorMessage ( ex ) , "SQL " , "Bulk  " ) ; 
					#endregion
					// The failure is logged and rethrown unchanged. The outer finally still tries
					// to drop the temp table.
					throw ; 
				}
			}
			finally
			{
				// The drop is attempted whenever a name was composed, even if creation or loading
				// failed. A drop error is only logged, so it does not replace a pending exception.
				if ( tempTable != null )
				{
					try
					{
						SqlTableOperations . DropTable ( DbAccess , tempTable ) ; 
						#region Debug
						if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] " , "The temporary table {0} is deleted." , new string [ ] { tempTable . GetFullName ( '[' , ']' ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
						#endregion
					}
					catch ( Exception ex ) 
					{
						#region Debug
						if ( Logger != null ) Logger . Log ( RealDbDataAccess . WarningLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] " , "Unable to delete the temporary table: {0}. Error: {1}" , new string [ ] { tempTable . GetFullName ( '[' , ']' ) , StringUtil . GetErrorMessage ( ex ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
						#endregion
					}
				}
				if ( command != null ) command . Dispose ( ) ; 
			}
			
			// A null result becomes an empty MergeResult.
			return result ?? new MergeResult ( ) ; 
		}
		
		
		//----- transaction ----
		protected internal override string BuildInsertSql ( SqlTable table , ColumnInfo[] columns , int[] columnMap , MergeOptions options ) 
		{
			SqlCollection < SqlColumn > columnList = new SqlCollection < SqlColumn > ( ) ; 
			for ( int i = 0 ; i < columns . Length ; i ++ )
			{
				// The numbering is the same as in the insert loader. The @p number follows the
				// position in columns, and entries mapped to -1 are skipped.
				if ( columnMap [ i ] == -1 ) continue ; 
				columnList . Add ( new SqlGeneralColumn ( columns [ columnMap [ i ] ] . GetColumnName ( ) , new SqlValueExpression ( "@p" + ( i + 1 ) ) ) ) ; 
			}
			SqlInsertStatement statement = new SqlInsertStatement ( null ) ; 
			statement . SetTable ( table ) ; 
			statement . SetColumns ( columnList ) ; 
			string sql = DbAccess . ResolveStatementText ( statement ) ; 
			return sql ; 
		}
		
		
		protected internal override MergeResult UpdateWithAdapter ( DbDataAdapter adapter , DbTransaction transaction , DataTable rows ) 
		{
			// BulkCopy is the instance ExecuteTransfer aimed at the temp table. RowCount is taken
			// before the buffer is cleared in the finally.
			if ( BulkCopy != null )
			{
				try
				{
					MergeResult bulkResult = new MergeResult ( ) ; 
					BulkCopy . SetTransaction ( transaction ) ; 
					BulkCopy . WriteRows ( rows ) ; 
					bulkResult . RowCount = rows . Rows . Count ; 
					return bulkResult ; 
				}
				finally
				{
					rows . Rows . Clear ( ) ; 
				}
			}
			
			return base . UpdateWithAdapter ( adapter , transaction , rows ) ; 
		}
		
		
		protected internal override void AddRowToTable ( DataTable rows , object[] values ) 
		{
			rows . Rows . Add ( values ) ; 
		}
		
		/// <summary>
		/// Moves rows from the loaded temp table into the target. MergeIntoTarget chooses
		/// MergeRowsIntoTarget over MergeRows. If a transaction was begun and any step fails,
		/// rollback is attempted. A rollback error is only logged, and the original exception is
		/// rethrown.
		/// </summary>
		protected internal virtual void ApplyMerge ( SqlTable tempTable , SqlTable target , MergeOptions options ) 
		{
			// UseTransaction is read once, so the begin, commit and rollback decisions all use the
			// same value.
			bool useTransaction = options . UseTransaction ; 
			if ( useTransaction )
			{
				DbAccess . BeginTransaction ( ) ; 
			}
			try 
			{
				if ( options . MergeIntoTarget )
				{
					DbAccess . MergeRowsIntoTarget ( tempTable , target , options ) ; 
				}
				else  
				{
					DbAccess . MergeRows ( tempTable , target , options ) ; 
				}
				if ( useTransaction )
				{
					DbAccess . CommitTransaction ( ) ; 
				}
			}
			catch ( Exception ) 
			{
				if ( useTransaction ) 
				{
					try 
					{ 
						DbAccess . RollbackTransaction ( ) ; 
					}
					catch ( Exception ex ) 
					{
						#region Debug
						if ( Logger != null ) Logger . Log ( RealDbDataAccess . ErrorLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[SQL |Bulk  ] " , "Unable to rollback transaction. Error: " + StringUtil . GetErrorMessage ( ex ) , "SQL " , "Bulk  " ) ; 
						#endregion
					}
				}
				// A bare throw keeps the original exception and stack for ExecuteTransfer's
				// handler.
				throw ; 
			}
		}
		
		//****** Private ******
		
		private SqlTable RecreateTempTable ( SqlTable tempTable , ColumnInfo[] columns , MergeOptions options ) 
		{
			// Any existing table with the temp name is dropped first. Errors from the existence
			// check or the drop are logged and swallowed, so creation is still attempted.
			try 
			{
				if ( SqlTableOperations . TableExists ( DbAccess , tempTable ) ) SqlTableOperations . DropTable ( DbAccess , tempTable ) ; 
				
				#region Debug
				if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] " , "The temporary table {0} was dropped." , new string [ ] { tempTable . GetFullName ( '[' , ']' ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
				#endregion
			}
			catch ( Exception ) 
			{
				#region Debug
				if ( Logger != null ) Logger . Log ( RealDbDataAccess . WarningLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] " , "Unable to drop the temporary table {0}." , new string [ ] { tempTable . GetFullName ( '[' , ']' ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
				#endregion
			}
			
			// The table is created from the given column metadata with the access object's
			// temporary keyword. The same tempTable instance that was passed in is returned.
			SqlTableOperations . CreateBackupTable ( DbAccess , tempTable , columns , DbAccess . GetTemporaryKeyword ( false ) , null , options ) ; 
						
			#region Debug
			if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] " , "The temporary table {0} was created." , new string [ ] { tempTable . GetFullName ( '[' , ']' ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
			#endregion
			
			return tempTable ; 
		}
		
		private int[] CreateIdentityMap ( ColumnInfo[] columns ) 
		{
			int[] map = new int[columns.Length] ; 
			for ( int index = 0 ; index < columns.Length ; index ++ ) map [ index ] = index ; 
			return map ; 
		}
		
		
	}
	
	/// <summary>
	/// Reuses the whole temp-table load and replaces only the merge step, which chooses operations
	/// by IncrementalMode and SkipDeletes. MergeIntoTarget is not consulted.
	/// </summary>
	internal sealed class MergeTempTableLoader : TempTableBulkLoader
	{
		// constructors
		public MergeTempTableLoader ( RealDbDataAccess access , ILogger logger , int setting ): base ( access , logger , setting ) { }
		
		protected internal override void ApplyMerge ( SqlTable tempTable , SqlTable target , MergeOptions options ) 
		{
			bool useTransaction = options . UseTransaction ; 
			if ( useTransaction )
			{
				DbAccess . BeginTransaction ( ) ; 
			}
			try 
			{
				// There are four cases. Incremental with SkipDeletes runs MergeUpdatedRows alone.
				// Incremental otherwise runs MergeInsertOrUpdate then MergeDeletedRows. Full with
				// SkipDeletes runs MergeRows. Full otherwise runs MergeActiveRows then
				// MergeDeleteRows.
				if ( options . IncrementalMode )
				{
					if ( options . SkipDeletes )
					{
						DbAccess . MergeUpdatedRows ( tempTable , target , options ) ; 
					}
					else  
					{
						// The paired calls run in this order within one optional transaction, so
						// with UseTransaction a failure in the delete step leads to a rollback
						// request covering the upsert too.
						DbAccess . MergeInsertOrUpdate ( tempTable , target , options ) ; 
						DbAccess . MergeDeletedRows ( tempTable , target , options ) ; 
					}
				}
				else  
				{
					if ( options . SkipDeletes )
					{
						DbAccess . MergeRows ( tempTable , target , options ) ; 
					}
					else  
					{
						DbAccess . MergeActiveRows ( tempTable , target , options ) ; 
						DbAccess . MergeDeleteRows ( tempTable , target , options ) ; 
					}
				}
				if ( useTransaction )
				{
					DbAccess . CommitTransaction ( ) ; 
				}
			}
			catch ( Exception ) 
			{
				if ( useTransaction ) 
				{
					try 
					{ 
						DbAccess . RollbackTransaction ( ) ; 
					}
					catch ( Exception ex ) 
					{
						#region Debug
						if ( Logger != null ) Logger . Log ( RealDbDataAccess . ErrorLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[SQL |Bulk  ] " , "Unable to rollback transaction. Error: " + StringUtil . GetErrorMessage ( ex ) , "SQL " , "Bulk  " ) ; 
						#endregion
					}
				}
				throw ; 
			}
		}
	}
}
