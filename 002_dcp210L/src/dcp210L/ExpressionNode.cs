/*
 * Common base of expression nodes, built on a TypedValueWrapper with a null value. It holds the
 * node's alias, its owner, an optional fixed value and a list of registered objects. TI returns
 * the fixed value when one is set and otherwise calls the subclass's Tj, while qr caches the
 * subclass's qj metadata on first use and wraps it with the caller's level each time. Structural
 * comparison runs TL on aliases and then n on child lists, which calls TL on each child pair, so
 * it recurses through the whole tree. Most flag queries ask the owner and answer false when there
 * is none.
 */
using EvdeFen.Sql;
using dcp210R;

namespace dcp210L
{
    internal abstract class ExpressionNode : TypedValueWrapper, IExpressionNodeInfo, ISqlExpressionNode
    {
        /// <summary>
        /// Child lists are compared in order. One missing list gives false, both missing gives
        /// true, differing Tf() counts give false, and otherwise every pair must pass TL.
        /// </summary>
        public static bool n(IExpressionNodeInfo left, IExpressionNodeInfo right)
        {
            RtR<IExpressionNode> leftChildren = left.Tz();
            RtR<IExpressionNode> rightChildren = right.Tz();
            bool result;
            if ((leftChildren == null) ^ (rightChildren == null))
            {
                result = false;
            }
            else
            {
                if (leftChildren == null && rightChildren == null)
                {
                    result = true;
                }
                else
                {
                    if (leftChildren.Tf() != rightChildren.Tf())
                    {
                        result = false;
                    }
                    else
                    {
                        for (int index = 0; index < leftChildren.Tf(); index++)
                        {
                            IExpressionNode leftChild = leftChildren.IO(index);
                            IExpressionNode rightChild = rightChildren.IO(index);
                            if (!leftChild.TL(rightChild))
                            {
                                result = false;
                                return result;
                            }
                        }
                        result = true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Objects registered through TH and removed through R; TO compares against them by
        /// reference.
        /// </summary>
        private RtR<object> expressions = new RtR<object>();
        protected abstract ColumnInfo qj(int leftLevel, int rightLevel);
        /// <summary>
        /// When non-null, TI returns it instead of evaluating; Tr(null) restores evaluation.
        /// </summary>
        private IExpressionValue fixedValue = null;
        private IExpressionNodeInfo owner;
        private string alias;
        /// <summary>
        /// Filled from qj on the first qr call; the levels of later calls do not change it.
        /// </summary>
        private ColumnInfo columnInfo;
        /// <summary>
        /// The wrapped value is null; a node's value comes from TI or TT.
        /// </summary>
        protected ExpressionNode(string alias, IExpressionNodeInfo owner) : base(null)
        {
            this.owner = owner;
            this.alias = alias;
        }
        protected abstract IExpressionValue Tj(IValueRow values);
        /// <summary>
        /// Builds placeholder metadata with type -99 and zero sizes, using Lr() as both column name
        /// and column alias, or an empty string when Lr() is null.
        /// </summary>
        protected ColumnInfo w(int level)
        {
            string name = Lr();
            bool isMissing = name == null;
            if (isMissing)
            {
                name = "";
            }
            return new MetaInfo(level, "", "", name, name, Tx(), LL(), -99, 0, 0, 0, 0, false, false, false, true, true, false, false, null, null, null);
        }
        public abstract void qL(IExpressionNode oldExpression, IExpressionNode newExpression);
        public bool Lk()
        {
            return false;
        }
        public bool Le()
        {
            return false;
        }
        public void Tr(IExpressionValue value)
        {
            fixedValue = value;
        }
        public IExpressionValue LY()
        {
            return fixedValue;
        }
        public ColumnInfo qr(int leftLevel, int rightLevel)
        {
            if (columnInfo == null)
            {
                columnInfo = qj(leftLevel, rightLevel);
            }
            // A new MetaInfo is built on every call with the caller's leftLevel and the cached
            // names; rightLevel is used only on the first call.
            return MetaInfo.CreateFrom(leftLevel, columnInfo.GetTableName(), columnInfo.GetTableAlias(), columnInfo.GetColumnName(), columnInfo.GetColumnAlias(), columnInfo);
        }
        public string Tx()
        {
            return alias;
        }
        public IExpressionNodeInfo TN()
        {
            return owner;
        }
        public void TH(object exp)
        {
            expressions.Add(exp);
        }
        public void R(object exp)
        {
            expressions.Remove(exp);
        }
        /// <summary>
        /// Null returns false. Otherwise each registered entry is tested with == on object, which
        /// compares references.
        /// </summary>
        public bool TO(object exp)
        {
            bool result;
            if (exp == null)
            {
                result = false;
            }
            else
            {
                using (SQA<object> enumerator = expressions.s())
                {
                    while (enumerator.MoveNext())
                    {
                        object current = enumerator.Current;
                        if (exp == current)
                        {
                            result = true;
                            return result;
                        }
                    }
                }
                result = false;
            }
            return result;
        }
        /// <summary>
        /// True when any entry of exps was registered; a null list gives false.
        /// </summary>
        public bool TO(RtR<object> exps)
        {
            bool result;
            if (exps == null)
            {
                result = false;
            }
            else
            {
                using (SQA<object> enumerator = exps.s())
                {
                    while (enumerator.MoveNext())
                    {
                        object current = enumerator.Current;
                        if (TO(current))
                        {
                            result = true;
                            return result;
                        }
                    }
                }
                result = false;
            }
            return result;
        }
        public bool TL(IExpressionNodeInfo other)
        {
            bool result;
            // When tZ.sU rejects the two aliases, the children are never compared.
            if (!tZ.sU(Tx(), other.Tx()))
            {
                result = false;
            }
            else
            {
                result = n(this, other);
            }
            return result;
        }
        public IExpressionValue TI(IValueRow values)
        {
            IExpressionValue result;
            if (fixedValue != null)
            {
                result = fixedValue;
            }
            else
            {
                result = Tj(values);
            }
            return result;
        }
        /// <summary>
        /// The level setters, TB and Lm default to doing nothing.
        /// </summary>
        public virtual void Tv(int level)
        {
        }
        public virtual void Tq(int level)
        {
        }
        public virtual string LL()
        {
            return Tx();
        }
        public abstract string Lr();
        /// <summary>
        /// This and the following flag queries ask the owner and return false when there is none.
        /// Subclasses may override them with fixed answers, as AggregateFunctionNode does for LO
        /// and Lq.
        /// </summary>
        public virtual bool LO()
        {
            bool result;
            if (TN() != null)
            {
                result = TN().LO();
            }
            else
            {
                result = false;
            }
            return result;
        }
        public virtual bool LB()
        {
            bool result;
            if (TN() != null)
            {
                result = TN().LB();
            }
            else
            {
                result = false;
            }
            return result;
        }
        public virtual bool Lv()
        {
            bool result;
            if (TN() != null)
            {
                result = TN().Lv();
            }
            else
            {
                result = false;
            }
            return result;
        }
        public virtual bool Lq()
        {
            bool result;
            if (TN() != null)
            {
                result = TN().Lq();
            }
            else
            {
                result = false;
            }
            return result;
        }
        public virtual bool Lu()
        {
            bool result;
            if (TN() != null)
            {
                result = TN().Lu();
            }
            else
            {
                result = false;
            }
            return result;
        }
        public virtual bool LI()
        {
            bool result;
            if (TN() != null)
            {
                result = TN().LI();
            }
            else
            {
                result = false;
            }
            return result;
        }
        public virtual bool LT()
        {
            bool result;
            if (TN() != null)
            {
                result = TN().LT();
            }
            else
            {
                result = false;
            }
            return result;
        }
        public virtual void TB(LookaheadRows tuples)
        {
        }
        public virtual void Lm()
        {
        }
        public abstract void Tu(BoundColumns om);
        public abstract RtR<IExpressionNode> Tz();
        public abstract bool LH();
        public abstract IExpressionValue TT(IValueRow values);
        public abstract IExpressionNodeInfo[] Lg();
        public abstract int Lj();
        public abstract int Lf();
    }
}
