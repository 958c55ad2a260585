using EvdeFen.Sql ;
using System ;
using System.Data ;
using System.Data.Common ;
using System.Data.Common;
using System.Data;
using System.Runtime.InteropServices;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Unless overridden, every member returns its type's default value. That is null for the SQL
	/// strings and the command, so this base builds and writes nothing.
	/// </summary>
	internal class BulkLoaderBase {
		protected internal virtual string BuildInsertSql ( SqlTable table , ColumnInfo[] columns , int[] columnMap , MergeOptions options ) {
			return default(string);
		}

		protected internal virtual MergeResult FillTable(DbDataAdapter adapter, DbTransaction transaction, DataTable dataTable) {
			return default(MergeResult);
		}

		/// <summary>
		/// Unless overridden, the table gets no row and the values are never read.
		/// </summary>
		protected internal virtual void AddRow(DataTable dataTable, object[] objects) {
		}

		public virtual MergeResult Write(IResultSet rs, SqlTable table, ColumnInfo[] columnInfos, int[] columnIndexes, MergeOptions options) {
			return default(MergeResult);
		}

		protected internal virtual String BuildDeleteSql(SqlTable table, ColumnInfo[] columnInfos, int[] columnIndexes, MergeOptions options) {
			return default(String);
		}

		protected internal virtual String BuildEmptySql(SqlTable a, ColumnInfo[] b, int[] d, MergeOptions e) {
			return default(String);
		}

		protected internal virtual void AddRowToTable ( DataTable rows , object[] values ) {
		}

		/// <summary>
		/// This takes the same arguments as Write, and both return the default MergeResult here.
		/// </summary>
		public virtual MergeResult ExecuteTransfer ( IResultSet source , SqlTable table , ColumnInfo[] columns , int[] columnMap , MergeOptions options ) {
			return default(MergeResult);
		}

		protected internal virtual MergeResult UpdateWithAdapter ( DbDataAdapter adapter , DbTransaction transaction , DataTable rows ) {
			return default(MergeResult);
		}

		protected internal virtual DbCommand CreateUpsertCommand ( SqlTable table , ColumnInfo[] columns , int[] columnMap , out DataTable rows , MergeOptions options ) {
			return default(DbCommand);
		}
	}
}
