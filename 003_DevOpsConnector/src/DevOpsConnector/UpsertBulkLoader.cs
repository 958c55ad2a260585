/*
 * Loads rows into the destination through a prepared upsert command, with no bulk copy created
 * here. ExecuteTransfer holds the sync-root lock and gets the command and row buffer from
 * PrepareUpsertCommand through the CreateUpsertCommand override. It then runs TransferRows between
 * BeginBulkLoad and EndBulkLoad. AddRowToTable passes each value array to SetUpsertParameters
 * instead of adding a row, and BuildInsertSql returns null.
 */
using System.Data.Common ; 
using EvdeFen.Sql ; 
using System.Data ; 
namespace DevOpsConnector
{
	internal sealed class UpsertBulkLoader : BulkLoaderBase
	{
		// constructors
		public UpsertBulkLoader ( RealDbDataAccess access , ILogger logger , int setting ): base ( access , logger , setting ) { }
		
		// methods
		public override MergeResult ExecuteTransfer ( IResultSet source , SqlTable table , ColumnInfo[] columns , int[] columnMap , MergeOptions options ) 
		{
			MergeResult result = null ; 
			DbCommand command = null ; 
			try
			{
				object syncRoot ; 
				lock ( syncRoot = DbAccess . GetSyncRoot ( ) )
				{
					command = CreateUpsertCommand ( table , columns , columnMap , out DataTable rows , options ) ; 
					MergeOptions batchOptions = options . Clone ( ) ; 
					// As in the insert loader, a negative CommitInterval becomes 0 on the cloned
					// options.
					if ( batchOptions . CommitInterval < 0 ) batchOptions . CommitInterval = 0 ; 
					
					try 
					{ 
						DbAccess . BeginBulkLoad ( table ) ; 
						result = TransferRows ( command , rows , source , columns , columnMap , batchOptions ) ; 
					}
					finally 
					{ 
						// EndBulkLoad is called even when TransferRows throws.
						DbAccess . EndBulkLoad ( table ) ; 
					}
				}
			}
			finally
			{
				if ( command != null ) command . Dispose ( ) ; 
			}
			
			return result ?? new MergeResult ( ) ; 
		}
		
		
		//----- transaction ----
		protected internal override string BuildInsertSql ( SqlTable table , ColumnInfo[] columns , int[] columnMap , MergeOptions options ) 
		{
			return null ; 
		}
		
		
		protected internal override DbCommand CreateUpsertCommand ( SqlTable table , ColumnInfo[] columns , int[] columnMap , out DataTable rows , MergeOptions options ) 
		{
			#region Debug
			if ( Logger != null ) Logger . Log ( 4 , "[" + DbAccess . GetUserConnectionId ( ) + "|Q-Id]\t[SQL |Transc] " , "Preparing upsert statement." , "SQL " , "Transc" ) ; 
			#endregion
			
			// The access object builds the command and also supplies the row buffer through the
			// out parameter.
			return DbAccess . PrepareUpsertCommand ( table , columns , columnMap , out rows ) ; 
		}
		
		
		protected internal override void AddRowToTable ( DataTable rows , object[] values ) 
		{
			DbAccess . SetUpsertParameters ( rows , values ) ; 
		}
	}
}
