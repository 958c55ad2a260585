/*
 * Holds an array of sub-expressions as one expression; it is never evaluatable, and Evaluate
 * returns the null value.
 */
namespace EvdeFen.Sql {
	public sealed class SqlExpressionList : SqlExpression {
		readonly SqlExpression[] list;

		public SqlExpressionList(SqlExpression[] list) : base() {
			this.list = list;
		}

		public SqlExpression[] GetExprList() {
			return list;
		}

		public override bool IsEvaluatable() {
			return false;
		}

		public override SqlValue Evaluate() {
			return SqlValue.GetNullValueInstance();
		}

        public override object Clone() {
			// The clone receives the same array reference, not a copy of the array.
			SqlExpressionList clone = new SqlExpressionList(list);
			clone.Copy(this);
			return clone;
		}

		protected override void Copy(SqlExpression obj) {
		}
	}
}
