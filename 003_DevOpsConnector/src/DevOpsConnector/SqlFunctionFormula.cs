using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A function call in a formula (SUM, GREATEST, CAST...): its column in the statement, its name
	/// and its argument formulas. By default the arguments are evaluated and handed to the function
	/// the context resolves for the column, and the type is the function's return type (or the
	/// first argument's, when the function names none).
	/// </summary>
	internal class SqlFunctionFormula : FunctionFormula {
		protected internal SqlFormulaColumn sqlColumn;
		protected internal string name;
		private readonly ItemList<IFormula> arguments;

		public SqlFunctionFormula( SqlFormulaColumn sqlColumn, string name, ItemList<IFormula> arguments ) {
			this.sqlColumn = sqlColumn;
			this.name = name;
			this.arguments = arguments ?? new ItemList<IFormula>();
		}

		public int GetArgumentCount() {
			return arguments.GetCount();
		}

		public IFormula GetArgument( int index ) {
			return arguments.ItemAt( index );
		}

		public override IFunction GetFunction( FormulaEvaluationContext context ) {
			return context.GetFunction( sqlColumn );
		}

		public override object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
			IFunction function = GetFunction( context );
			if ( function == null ) {
				throw MessageFormatter.CreateException( "Formula", "The function {0} is not supported.", new object[] { name } );
			}
			object[] values = new object[ arguments.GetCount() ];
			for ( int i = 0; i < values.Length; i++ ) {
				values[ i ] = arguments.ItemAt( i ).Evaluate( context, rset );
			}
			return function.Evaluate( new FunctionEvaluationContext( context.GetConnection() ), values );
		}

		public override ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
			IFunction function = GetFunction( context );
			int dataType = function == null ? -99 : function.GetReturnDataType();
			if ( dataType == -99 && arguments.GetCount() > 0 ) {
				return arguments.ItemAt( 0 ).GetResultDataType( context );
			}
			return new ResultDataType( dataType == -99 ? 16 : dataType, -1, 0, 0 );
		}

		/// <summary>
		/// Constant when it has arguments and every one of them is constant.
		/// </summary>
		public override bool ResultIsConstant() {
			if ( arguments.GetCount() == 0 ) {
				return false;
			}
			for ( int i = 0; i < arguments.GetCount(); i++ ) {
				if ( !arguments.ItemAt( i ).ResultIsConstant() ) {
					return false;
				}
			}
			return true;
		}
	}
}
