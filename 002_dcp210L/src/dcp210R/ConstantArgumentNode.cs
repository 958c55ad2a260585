using System;
using EvdeFen.Sql;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// A constant argument of an aggregate, such as the 1 that COUNT(*) counts: its value is the
	/// literal's, whatever the row.
	/// </summary>
	internal sealed class ConstantArgumentNode : ExpressionNode, IExpressionNode {
		private readonly SqlValueExpression literal;
		private readonly string alias;

		public ConstantArgumentNode(SqlValueExpression literal, AggregateFunctionNode owner, string alias) : base(alias, owner) {
			this.literal = literal;
			this.alias = alias;
		}

		/// <summary>
		/// The metadata ignores the literal. The same numeric codes are reported whatever its type,
		/// and the alias fills both name slots.
		/// </summary>
		protected override ColumnInfo qj(int leftLevel, int rightLevel) {
			return new MetaInfo(leftLevel, "", "", "", "", alias, alias, 11, 0, 10, 10, 0, false, false, false, false, true, false, false, null, null, null);
		}

		/// <summary>
		/// The literal is evaluated on every call and the row is never read, so every row yields
		/// the same value.
		/// </summary>
		protected override IExpressionValue Tj(IValueRow values) {
			return new TypedValueWrapper(literal.Evaluate().GetOriginalValue());
		}

		/// <summary>
		/// There is nothing to replace, because the node holds only a literal and an alias.
		/// </summary>
		public override void qL(IExpressionNode oldExpression, IExpressionNode newExpression) {
		}

		public override string Lr() {
			return alias;
		}

		public override void Tu(BoundColumns om) {
		}

		public override RtR<IExpressionNode> Tz() {
			return new RtR<IExpressionNode>();
		}

		public override bool LH() {
			return true;
		}

		public override IExpressionValue TT(IValueRow values) {
			return Tj(values);
		}

		public override IExpressionNodeInfo[] Lg() {
			return new IExpressionNodeInfo[0];
		}

		public override int Lj() {
			return 0;
		}

		public override int Lf() {
			return 0;
		}
	}
}
