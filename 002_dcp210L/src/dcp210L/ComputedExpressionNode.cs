/*
 * Base for computed nodes: row evaluation through Tj goes straight to the subclass's Tk, no source
 * column name is reported, both levels are int.MaxValue, and the node lists itself as its only
 * info.
 */
using dcp210R;

namespace dcp210L
{
    internal abstract class ComputedExpressionNode : ExpressionNode, IExpressionNode, IExpressionNodeInfo, ISqlExpressionNode, IExpressionValue
    {
        protected ComputedExpressionNode(string alias, IExpressionNodeInfo owner) : base(alias, owner)
        {
        }
        protected abstract IExpressionValue Tk(IValueRow values);
        protected override IExpressionValue Tj(IValueRow values)
        {
            return Tk(values);
        }
        public override string Lr()
        {
            // Null here makes ExpressionNode.w use an empty name.
            return null;
        }
        public override int Lj()
        {
            return 2147483647;
        }
        public override int Lf()
        {
            return 2147483647;
        }
        public override IExpressionNodeInfo[] Lg()
        {
            IExpressionNodeInfo[] result;
            IExpressionNodeInfo[] items = new IExpressionNodeInfo[1];
            items[0] = this;
            result = items;
            return result;
        }
    }
}
