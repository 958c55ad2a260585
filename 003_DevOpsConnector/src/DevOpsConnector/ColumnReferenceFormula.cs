using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A plain column in a formula: its value is read from the current row of the result set, at
	/// the ordinal the context resolves for the column, else at the column of the same name or alias.
	/// </summary>
	internal class ColumnReferenceFormula : FormulaBase {
		private readonly SqlColumn column;

		public ColumnReferenceFormula( SqlColumn column ) {
			this.column = column;
		}

		public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
			ColumnInfo info = Resolve( context, rset );
			if ( info == null ) {
				throw MessageFormatter.CreateException( "Formula", "Unable to find the '{0}' column in the ResultSet.", new object[] { column.GetColumnName() } );
			}
			return rset.GetValue( info.GetOrdinal() );
		}

		public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
			ColumnInfo info = context == null ? null : context.GetMetadata( column );
			return info == null ? null : new ResultDataType( info.GetDataType(), info.GetColumnSize(), info.GetPrecision(), info.GetScale() );
		}

		private ColumnInfo Resolve( FormulaEvaluationContext context, IResultSet rset ) {
			ColumnInfo info = context == null ? null : context.GetMetadata( column );
			if ( info != null || rset == null ) {
				return info;
			}
			string name = column.GetColumnName();
			string table = column.GetTableName();
			ColumnInfo[] columns = rset.GetMetadata();
			for ( int i = 0; i < columns.Length; i++ ) {
				ColumnInfo c = columns[ i ];
				bool nameMatches = string.Equals( c.GetColumnName(), name, StringComparison.OrdinalIgnoreCase ) || string.Equals( c.GetColumnAlias(), name, StringComparison.OrdinalIgnoreCase );
				bool tableMatches = string.IsNullOrEmpty( table ) || string.Equals( c.GetTableAlias(), table, StringComparison.OrdinalIgnoreCase ) || string.Equals( c.GetTableName(), table, StringComparison.OrdinalIgnoreCase );
				if ( nameMatches && tableMatches ) {
					return c;
				}
			}
			return null;
		}
	}
}
