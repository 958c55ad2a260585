/*
 * Base for two-operand expression nodes. The setters i and M store the operands and drop the
 * cached child list; Tz rebuilds that list lazily from the non-null sides, and qL swaps whichever
 * side is the old expression by reference. Row evaluation passes both operands' TI results to qg,
 * while TT passes both operands' TT results to qY; subclasses supply those two combining steps.
 */
using dcp210R;

namespace dcp210L
{
    internal abstract class BinaryExpressionNode : ComputedExpressionNode
    {
        private IExpressionNode left;
        private IExpressionNode right;
        /// <summary>
        /// Cached by Tz and reset to null by both setters, so a replaced operand is never served
        /// from a stale list.
        /// </summary>
        private RtR<IExpressionNode> children;
        protected BinaryExpressionNode(string alias, IExpressionNodeInfo owner) : base(alias, owner)
        {
        }
        internal void i(IExpressionNode left)
        {
            this.left = left;
            children = null;
        }
        internal void M(IExpressionNode right)
        {
            this.right = right;
            children = null;
        }
        internal IExpressionNode s()
        {
            return left;
        }
        internal IExpressionNode h()
        {
            return right;
        }
        public override void qL(IExpressionNode oldExpression, IExpressionNode newExpression)
        {
            // Both checks run, so an expression used as both operands is replaced on both sides.
            if (left == oldExpression)
            {
                i(newExpression);
            }
            if (right == oldExpression)
            {
                M(newExpression);
            }
        }
        public override bool LH()
        {
            // A missing side counts as satisfied.
            return (left == null || left.LH()) && (right == null || right.LH());
        }
        public override void Tu(BoundColumns om)
        {
            if (left != null)
            {
                left.Tu(om);
            }
            if (right != null)
            {
                right.Tu(om);
            }
        }
        public override RtR<IExpressionNode> Tz()
        {
            RtR<IExpressionNode> result;
            if (children != null)
            {
                result = children;
            }
            else
            {
                // With no operands, the list stays null and Tz returns null.
                if (left != null || right != null)
                {
                    children = new RtR<IExpressionNode>();
                    if (left != null)
                    {
                        children.Add(left);
                    }
                    if (right != null)
                    {
                        children.Add(right);
                    }
                }
                result = children;
            }
            return result;
        }
        protected override IExpressionValue Tk(IValueRow values)
        {
            // Both operands must be set; TI uses an operand's fixed value, when one is set,
            // instead of evaluating it.
            Asserts.IsTrue(left != null && right != null);
            return qg(left.TI(values), right.TI(values));
        }
        protected abstract IExpressionValue qg(IExpressionValue left, IExpressionValue right);
        public override IExpressionValue TT(IValueRow values)
        {
            Asserts.IsTrue(left != null && right != null);
            return qY(left.TT(values), right.TT(values));
        }
        protected abstract IExpressionValue qY(IExpressionValue left, IExpressionValue right);
    }
}
