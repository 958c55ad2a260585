/*
 * Loads rows from a result set straight into a destination table as plain inserts. ExecuteTransfer
 * holds the access object's sync-root lock while it does four things: it builds the command and
 * row buffer with CreateUpsertCommand, it may attach a bulk copy aimed at the same table, and it
 * runs TransferRows between BeginBulkLoad and EndBulkLoad. When a bulk copy exists,
 * UpdateWithAdapter writes the buffered rows through it inside the given transaction instead of
 * through the adapter. BuildInsertSql produces the parameterized INSERT text, and AddRowToTable
 * appends each value array to the buffer.
 */
using System.Data.Common ; 
using EvdeFen.Sql ; 
using System.Data ; 
namespace DevOpsConnector
{
	internal sealed class InsertBulkLoader : BulkLoaderBase
	{
		
		// constructors
		public InsertBulkLoader ( RealDbDataAccess access , ILogger logger , int setting ): base ( access , logger , setting ) { }
		
		// methods
		public override MergeResult ExecuteTransfer ( IResultSet source , SqlTable table , ColumnInfo[] columns , int[] columnMap , MergeOptions options ) 
		{
			MergeResult result = null  ; 
			DbCommand command = null ; 
			try
			{
				object syncRoot ; 
				// All setup and the transfer run under the object returned by GetSyncRoot, so any
				// other code that locks the same object waits until the load ends.
				lock ( syncRoot = DbAccess . GetSyncRoot ( ) )
				{
					command = CreateUpsertCommand ( table , columns , columnMap , out DataTable rows , options ) ; 
					MergeOptions batchOptions = options . Clone ( ) ; 
					// The adjusted CommitInterval is set on the value returned by Clone, which is
					// what TransferRows receives. A negative interval such as -1 becomes 0.
					if ( batchOptions . CommitInterval < 0 ) batchOptions . CommitInterval = 0 ; 
					
					// CreateBulkCopy may return null. In that case BulkCopy stays null and
					// UpdateWithAdapter takes the base adapter path.
					BulkCopy = DbAccess . CreateBulkCopy ( options ) ; 
					if ( BulkCopy != null )
					{
						BulkCopy . DestinationTable ( table ) ; 
						BulkCopy . SetColumns ( SqlTableOperations . SelectColumns ( columns , columnMap ) ) ; 
						#region Debug
						if ( Logger != null ) Logger . Log ( RealDbDataAccess . InfoLogLevel , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[{1}|{2}] [Insert Mode] " , "Use the BulkCopy mode to insert data to table {0}" , new string [ ] { BulkCopy . DestinationTable ( ) , "SQL " , "Bulk  " } , "SQL " , "Bulk  " ) ; 
						#endregion
					}
						
					try 
					{ 
						// EndBulkLoad is in the finally, so it is called even when BeginBulkLoad's
						// matching transfer throws.
						DbAccess . BeginBulkLoad ( table ) ; 
						result = TransferRows ( command , rows , source , columns , columnMap , batchOptions ) ; 
					}
					finally 
					{ 
						DbAccess . EndBulkLoad ( table ) ; 
					}
				}
			}
			finally
			{
				// The command is disposed on every exit, including when the lock block throws.
				if ( command != null ) command . Dispose ( ) ; 
			}
			
			return result ?? new MergeResult ( ) ; 
		}
		
		
		//----- transaction ----
		protected internal override string BuildInsertSql ( SqlTable table , ColumnInfo[] columns , int[] columnMap , MergeOptions options ) 
		{
			SqlCollection < SqlColumn > columnList = new SqlCollection < SqlColumn > ( ) ; 
			for ( int i = 0 ; i < columns . Length ; i ++ )
			{
				// The loop walks positions in columns, skips map entries of -1, and binds each
				// kept column to @p(i+1). For example, columnMap {2,-1,0} gives column 2 as @p1
				// and column 0 as @p3. @p2 is never emitted.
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
			if ( BulkCopy != null )
			{
				try
				{
					MergeResult bulkResult = new MergeResult ( ) ; 
					BulkCopy . SetTransaction ( transaction ) ; 
					BulkCopy . WriteRows ( rows ) ; 
					// RowCount is read before the finally clears the buffer.
					bulkResult . RowCount = rows . Rows . Count ; 
					return bulkResult ; 
				}
				finally
				{
					// The buffer is cleared even if WriteRows throws, so the next batch starts
					// empty.
					rows . Rows . Clear ( ) ; 
				}
			}
			
			return base . UpdateWithAdapter ( adapter , transaction , rows ) ; 
		}
		
		
		protected internal override void AddRowToTable ( DataTable rows , object[] values ) 
		{
			rows . Rows . Add ( values ) ; 
		}
	}
}
