using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Turns a select-list or condition expression into the formula the engine evaluates on the
	/// client: column references read the row, constants return their text, function calls,
	/// operations, comparisons, AND/OR/NOT and CASE build the matching formula classes.
	/// </summary>
	internal class FormulaBuilder : IFormulaBuilder {
		public static readonly FormulaBuilder Instance = new FormulaBuilder();

		internal static FormulaBuilder p {
			get { return Instance; }
		}

		/// <summary>
		/// A null expression gives a null formula. An absent CASE operand or ELSE therefore builds
		/// as null instead of throwing.
		/// </summary>
		public IFormula Build( SqlExpression expr ) {
			if ( expr == null ) {
				return null;
			}
			if ( expr is SqlFormulaColumn ) {
				return BuildFunction( (SqlFormulaColumn)expr );
			}
			if ( expr is SqlCaseExpression ) {
				return BuildCase( (SqlCaseExpression)expr );
			}
			// Constant and operation columns are built from the expression they wrap.
			if ( expr is SqlConstantColumn || expr is SqlOperationColumn ) {
				return Build( ((SqlColumn)expr).GetExpr() );
			}
			if ( expr is SqlGeneralColumn ) {
				return new ColumnReferenceFormula( (SqlColumn)expr );
			}
			if ( expr is SqlValueExpression ) {
				SqlValue value = ((SqlValueExpression)expr).GetValue();
				// SQL NULL and a missing value both become a constant with null text. Any other
				// value is carried as its string form.
				return new ConstantFormula( value == null || value.IsNull() ? null : value.GetValueAsString() );
			}
			if ( expr is SqlOperationExpression ) {
				SqlOperationExpression op = (SqlOperationExpression)expr;
				return new ArithmeticFormula( Build( op.GetLeft() ), op.GetOperator(), Build( op.GetRight() ) );
			}
			// Tested before SqlCondition, so a NOT always builds a NotFormula and never a
			// LogicalFormula.
			if ( expr is SqlConditionNot ) {
				return new NotFormula( Build( ((SqlConditionNot)expr).GetCondition() ) );
			}
			if ( expr is SqlCondition ) {
				SqlCondition cond = (SqlCondition)expr;
				return new LogicalFormula( Build( cond.GetLeft() ), cond.GetLogicOp(), Build( cond.GetRight() ) );
			}
			if ( expr is SqlCriteria ) {
				return BuildCriteria( (SqlCriteria)expr );
			}
			// Every expression type not handled above is rejected with an error naming the
			// expression.
			throw MessageFormatter.CreateException( "Formula", "The expression {0} cannot be evaluated.", new object[] { expr.ToString() } );
		}

		private IFormula BuildCriteria( SqlCriteria criteria ) {
			IFormula left = Build( criteria.GetLeft() );
			ComparisonType op = criteria.GetOperator();
			SqlExpression right = criteria.GetRight();
			// Only an IN or NOT IN whose right side is a literal list gets one formula per item.
			// Any other right side is compared as a single operand.
			if ( (op == ComparisonType.IN || op == ComparisonType.NOT_IN) && right is SqlExpressionList ) {
				ItemList<IFormula> values = new ItemList<IFormula>();
				foreach ( SqlExpression item in ((SqlExpressionList)right).GetExprList() ) {
					values.Add( Build( item ) );
				}
				return new ComparisonFormula( left, op, values );
			}
			// A missing right operand is compared against a null constant.
			return new ComparisonFormula( left, op, right == null ? new ConstantFormula( null ) : Build( right ) );
		}

		private IFormula BuildFunction( SqlFormulaColumn column ) {
			ItemList<IFormula> args = new ItemList<IFormula>();
			SqlCollection<SqlExpression> parameters = column.GetParameters();
			if ( parameters != null ) {
				for ( int i = 0; i < parameters.Size(); i++ ) {
					args.Add( Build( parameters.Get( i ) ) );
				}
			}
			string name = column.GetColumnName();
			// Names match without regard to case. A null name matches no case and falls to the
			// generic function formula with a null name.
			switch ( name == null ? "" : name.ToUpperInvariant() ) {
				case "SUM": return new SumFormula( column, args );
				case "AVG": return new AverageFormula( column, args );
				case "CAST": return new CastFormula( column, args );
				case "GREATEST": return new GreatestFormula( column, args );
				case "LEAST": return new LeastFormula( column, args );
				case "MOD": return new ModuloFormula( column, args );
				case "ISNULL": return new IsNullFormula( column, args );
				case "NEGATE": return new NegateFormula( column, args );
				case "_ROW_NUMBER_": return new RowNumberFormula( column, args );
				case "EXPR": return new ExpressionFormula( column, args );
				// Names that are not listed keep their original case.
				default: return new SqlFunctionFormula( column, name, args );
			}
		}

		private IFormula BuildCase( SqlCaseExpression expr ) {
			ItemList<WhenThenPair> pairs = new ItemList<WhenThenPair>();
			SqlCollection<SqlExpression> whens = expr.GetWhenExpressions();
			SqlCollection<SqlExpression> thens = expr.GetThenExpressions();
			// WHEN and THEN are paired by index, so the THEN list must have at least as many
			// entries as the WHEN list.
			for ( int i = 0; i < whens.Size(); i++ ) {
				pairs.Add( new WhenThenPair( Build( whens.Get( i ) ), Build( thens.Get( i ) ) ) );
			}
			// A stand-alone CASE column with no parameters, so the formula carries the
			// expression's alias as its output name.
			SqlFormulaColumn column = new SqlFormulaColumn( "CASE", expr.GetAlias(), new SqlCollection<SqlExpression>() );
			return new CaseFormula( column, Build( expr.GetOperand() ), pairs, Build( expr.GetElseExpression() ) );
		}
	}
}
