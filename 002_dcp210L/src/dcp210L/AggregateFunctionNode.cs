/*
 * Implements the SQL aggregate functions for one expression node. Tu binds the single argument and
 * picks an Aggregator subclass by a case-insensitive match on the node's function name. Ox hands
 * that aggregator a value row and a slot index, Tj feeds each evaluated argument value through
 * Add, and TT reads the finished result back from the same row slot. Average reuses
 * SumAggregator's accumulation and applies its divisor only in Finish, while variance and standard
 * deviation override accumulation but share that Finish. Tu must run before evaluation or
 * metadata, because the aggregator is created there.
 */
using System;
using EvdeFen.Sql;
using dcp210R;

namespace dcp210L
{
    internal sealed class AggregateFunctionNode : ExpressionNode, IAggregateNode, IExpressionNode, IExpressionNodeInfo, ISqlExpressionNode, IExpressionValue
    {
        /// <summary>
        /// Per-node accumulation strategy. Initialize must run before Add, since Add works on the
        /// field set there. Subclasses override Accumulate for each value and may also override
        /// Finish, CreateAccumulator and GetResultType.
        /// </summary>
        private abstract class Aggregator
        {
            /// <summary>
            /// Set by Initialize and passed to Accumulate; Add returns it unchanged for skipped
            /// values.
            /// </summary>
            private SSL accumulator;
            private ColumnInfo valueType;
            /// <summary>
            /// Slot in the value row from which GetResult reads the stored accumulator back.
            /// </summary>
            private int index;
            protected Aggregator(ColumnInfo valueType)
            {
                this.valueType = valueType;
            }
            public abstract IExpressionValue Accumulate(SSL accumulator, IExpressionValue value);
            public virtual IExpressionValue Finish(SSL accumulator)
            {
                return accumulator;
            }
            /// <summary>
            /// Reuses the SSL already at the index when the row holds more than index entries, and
            /// otherwise starts a new SSL(null). The distinct flag is ignored here; of the
            /// overrides, only CountAggregator reads it.
            /// </summary>
            public virtual SSL CreateAccumulator(IValueRow values, int index, bool distinct)
            {
                return (values.Count > index) ? ((SSL)values.IO(index)) : new SSL(null);
            }
            /// <summary>
            /// A null value, or one whose TP() is true, never reaches Accumulate; the unchanged
            /// accumulator is returned instead.
            /// </summary>
            public IExpressionValue Add(IExpressionValue value)
            {
                IExpressionValue result;
                if (value == null || value.TP())
                {
                    result = accumulator;
                }
                else
                {
                    result = Accumulate(accumulator, value);
                }
                return result;
            }
            /// <summary>
            /// Reads from the row, not from the accumulator field, so the entry at the index given
            /// to Initialize is what gets finished.
            /// </summary>
            public IExpressionValue GetResult(IValueRow values)
            {
                SSL stored = (SSL)values.IO(index);
                return Finish(stored);
            }
            /// <summary>
            /// Returns -99 when no value type was supplied, as for the count aggregators, which
            /// override this.
            /// </summary>
            public virtual int GetResultType()
            {
                return (valueType == null) ? -99 : valueType.GetDataType();
            }
            public void Initialize(IValueRow values, int index, bool distinct)
            {
                this.index = index;
                accumulator = CreateAccumulator(values, index, distinct);
            }
        }
        /// <summary>
        /// Used for unrecognised function names. Values are ignored, so the result is whatever
        /// accumulator CreateAccumulator started with.
        /// </summary>
        private sealed class DefaultAggregator : Aggregator
        {
            public DefaultAggregator(ColumnInfo valueType) : base(valueType)
            {
            }
            public override IExpressionValue Accumulate(SSL accumulator, IExpressionValue newValue)
            {
                return accumulator;
            }
        }
        /// <summary>
        /// Also the base of the average, variance and standard deviation aggregators, which inherit
        /// its result-type widening.
        /// </summary>
        private class SumAggregator : Aggregator
        {
            public SumAggregator(ColumnInfo valueType) : base(valueType)
            {
            }
            public override IExpressionValue Accumulate(SSL accumulator, IExpressionValue newValue)
            {
                // When TP() is true on the accumulator, the first value is stored directly after
                // narrow integer types are widened. Otherwise ExpressionValue.h is applied to the
                // accumulator and the new value.
                if (accumulator.TP())
                {
                    object value = newValue.TC();
                    // The casts unbox, so the boxed value must match the type code exactly. An int
                    // becomes long, a short becomes long and a byte becomes int; other types pass
                    // unchanged.
                    if (newValue.TS() == ExpressionValue.OZ.c.w())
                    {
                        value = (long)((int)value);
                    }
                    else
                    {
                        if (newValue.TS() == ExpressionValue.OZ.M.w())
                        {
                            value = (long)((short)value);
                        }
                        else
                        {
                            if (newValue.TS() == ExpressionValue.OZ.H.w())
                            {
                                value = (int)((byte)value);
                            }
                        }
                    }
                    accumulator.Ix(value);
                }
                else
                {
                    accumulator.Ix(ExpressionValue.h(accumulator, newValue).TC());
                }
                // n() is called once per accumulated value on both paths.
                accumulator.n();
                return accumulator;
            }
            /// <summary>
            /// Type code 2 maps to 11, and codes 10 and 11 map to 12; every other code, including
            /// -99, passes through. For example, a base type of 10 gives 12.
            /// </summary>
            public override int GetResultType()
            {
                int baseType = base.GetResultType();
                int result;
                switch (baseType)
                {
                    case 2:
                        result = 11;
                        break;
                    case 10:
                    case 11:
                        result = 12;
                        break;
                    default:
                        result = baseType;
                        break;
                }
                return result;
            }
        }
        /// <summary>
        /// In Finish, passes the summed accumulator and GetDivisor to ExpressionValue.K and stores
        /// the result after Transform. Subclasses change the divisor and the Transform step.
        /// </summary>
        private class AverageAggregator : SumAggregator
        {
            /// <summary>
            /// -99 means not yet computed; GetResultType caches its answer here on the first call.
            /// </summary>
            private int resultType = -99;
            public AverageAggregator(ColumnInfo valueType) : base(valueType)
            {
            }
            /// <summary>
            /// The default divisor is accumulator.s(); SampleVarianceAggregator subtracts one from
            /// it.
            /// </summary>
            protected virtual long GetDivisor(SSL accumulator)
            {
                return accumulator.s();
            }
            protected virtual object Transform(IExpressionValue quotient)
            {
                return quotient.TC();
            }
            /// <summary>
            /// The accumulator is overwritten in place through Ix, so Finish changes the stored
            /// state and returns that same object.
            /// </summary>
            public override IExpressionValue Finish(SSL accumulator)
            {
                IExpressionValue result;
                if (accumulator == null || accumulator.TP())
                {
                    result = accumulator;
                }
                else
                {
                    IExpressionValue quotient = ExpressionValue.K(accumulator, GetDivisor(accumulator));
                    accumulator.Ix(Transform(quotient));
                    result = accumulator;
                }
                return result;
            }
            public override int GetResultType()
            {
                int baseType;
                int result;
                if (resultType != -99)
                {
                    result = resultType;
                }
                else
                {
                    baseType = base.GetResultType();
                    // Worked example: a base type of 2 is widened to 11 by SumAggregator, so the
                    // cached result is 8. Only a type of 7 stays 7.
                    resultType = ((baseType == 7) ? 7 : 8);
                    result = resultType;
                }
                return result;
            }
        }
        /// <summary>
        /// Collects values into an CollectedValues list; the first non-null value decides if the group is
        /// numeric, and values go into the list only when it is.
        /// </summary>
        private sealed class CollectingAggregator : AverageAggregator
        {
            /// <summary>
            /// Set by the first value whose TP() is false; isFirst then stays false for every later
            /// Accumulate call on this instance.
            /// </summary>
            private bool isNumeric = false;
            private bool isFirst = true;
            public CollectingAggregator(ColumnInfo valueType) : base(valueType)
            {
            }
            /// <summary>
            /// Starts a CollectedValues accumulator instead of a plain SSL when the row has no
            /// entry at the index.
            /// </summary>
            public override SSL CreateAccumulator(IValueRow values, int index, bool distinct)
            {
                return (values.Count > index) ? ((SSL)values.IO(index)) : new CollectedValues();
            }
            public override IExpressionValue Accumulate(SSL accumulator, IExpressionValue value)
            {
                if (isFirst && !value.TP())
                {
                    int typeCode = value.TS();
                    isNumeric = (typeCode == ExpressionValue.OZ.G.w() || typeCode == ExpressionValue.OZ.e.w() || typeCode == ExpressionValue.OZ.bnm.w() || typeCode == ExpressionValue.OZ.c.w() || typeCode == ExpressionValue.OZ.bnl.w() || typeCode == ExpressionValue.OZ.H.w() || typeCode == ExpressionValue.OZ.M.w());
                    isFirst = false;
                }
                // Non-numeric groups leave the accumulator untouched, so Finish still receives
                // whatever CreateAccumulator returned.
                if (isNumeric)
                {
                    accumulator.Ix(value);
                }
                return accumulator;
            }
            /// <summary>
            /// Overrides AverageAggregator.Finish without applying a divisor; the list receives the
            /// inherited average result type, 7 or 8, through U.
            /// </summary>
            public override IExpressionValue Finish(SSL accumulator)
            {
                IExpressionValue result;
                if (accumulator == null || accumulator.TP())
                {
                    result = accumulator;
                }
                else
                {
                    CollectedValues collected = (CollectedValues)accumulator;
                    collected.U(GetResultType());
                    result = accumulator;
                }
                return result;
            }
        }
        /// <summary>
        /// Each value updates the value the VarianceState keeps through c() and d(), and adds a
        /// product of two terms to the total. Finish then applies s() as the divisor, as
        /// AverageAggregator does.
        /// </summary>
        private class PopulationVarianceAggregator : AverageAggregator
        {
            public PopulationVarianceAggregator(ColumnInfo valueType) : base(valueType)
            {
            }
            /// <summary>
            /// A VarianceState rather than a plain SSL is started, so that Accumulate can cast it.
            /// </summary>
            public override SSL CreateAccumulator(IValueRow values, int index, bool distinct)
            {
                return (values.Count > index) ? ((SSL)values.IO(index)) : new VarianceState(null);
            }
            public override IExpressionValue Accumulate(SSL accumulator, IExpressionValue value)
            {
                // state and accumulator are the same object, so the value stored through d() and
                // the total stored through Ix live together.
                VarianceState state = (VarianceState)accumulator;
                // The count is s() plus one because n() on the accumulator runs only after the
                // total is updated.
                long count = state.s();
                count += 1L;
                IExpressionValue mean = state.c();
                // ExpressionValue.c of the value and the stored mean is taken once before the mean
                // is replaced and once after; both results feed the product.
                IExpressionValue delta = ExpressionValue.c(value, mean);
                mean = ExpressionValue.h(mean, ExpressionValue.K(delta, count));
                state.d(mean);
                IExpressionValue delta2 = ExpressionValue.c(value, mean);
                object first = delta.TC();
                object second = delta2.TC();
                // The casts unbox, so both results must hold boxed decimals.
                IExpressionValue product = new TypedValueWrapper((decimal)first * (decimal)second);
                // When the accumulator's TP() is true, the product becomes the first total;
                // otherwise it goes through ExpressionValue.h with the accumulator.
                accumulator.Ix(accumulator.TP() ? product.TC() : ExpressionValue.h(accumulator, product).TC());
                accumulator.n();
                return accumulator;
            }
            /// <summary>
            /// base.Finish applies the divisor and Transform first. When the result type is 8, the
            /// decimal result is then converted to double, so a standard deviation's square root is
            /// taken before that conversion.
            /// </summary>
            public override IExpressionValue Finish(SSL accumulator)
            {
                base.Finish(accumulator);
                int resultType = GetResultType();
                IExpressionValue result;
                if (resultType == 8 && !accumulator.TP())
                {
                    accumulator.Ix((double)(decimal)accumulator.TC());
                }
                result = accumulator;
                return result;
            }
            protected override object Transform(IExpressionValue quotient)
            {
                return quotient.TC();
            }
        }
        /// <summary>
        /// Same accumulation as the population variant; only the divisor differs.
        /// </summary>
        private class SampleVarianceAggregator : PopulationVarianceAggregator
        {
            public SampleVarianceAggregator(ColumnInfo valueType) : base(valueType)
            {
            }
            /// <summary>
            /// Returns s() minus one; for example, s() = 5 gives a divisor of 4.
            /// </summary>
            protected override long GetDivisor(SSL accumulator)
            {
                return accumulator.s() - 1L;
            }
        }
        private sealed class SampleStdDevAggregator : SampleVarianceAggregator
        {
            public SampleStdDevAggregator(ColumnInfo valueType) : base(valueType)
            {
            }
            /// <summary>
            /// A quotient whose TP() is true yields null. Otherwise the decimal goes to double for
            /// Math.Sqrt and back to decimal, so a variance of 2.25 gives 1.5.
            /// </summary>
            protected override object Transform(IExpressionValue quotient)
            {
                object result;
                if (quotient.TP())
                {
                    result = null;
                }
                else
                {
                    double variance = (double)((decimal)quotient.TC());
                    result = (decimal)(double)Math.Sqrt(variance);
                }
                return result;
            }
        }
        private sealed class PopulationStdDevAggregator : PopulationVarianceAggregator
        {
            public PopulationStdDevAggregator(ColumnInfo valueType) : base(valueType)
            {
            }
            /// <summary>
            /// The quotient must hold a boxed decimal; 4 gives 2.
            /// </summary>
            protected override object Transform(IExpressionValue quotient)
            {
                decimal variance = (decimal)quotient.TC();
                return (decimal)(double)Math.Sqrt((double)variance);
            }
        }
        /// <summary>
        /// Counts values. No value type is passed, so GetResultType is fixed to 11 instead.
        /// </summary>
        private class CountAggregator : Aggregator
        {
            /// <summary>
            /// Set from the distinct flag in CreateAccumulator; when true, Accumulate leaves the
            /// accumulator unchanged.
            /// </summary>
            private bool isDistinct;
            public CountAggregator() : base(null)
            {
            }
            protected virtual object GetCount(SSL accumulator)
            {
                return (int)accumulator.s();
            }
            public override SSL CreateAccumulator(IValueRow values, int index, bool distinct)
            {
                isDistinct = distinct;
                // A new accumulator starts at 0 rather than null.
                return (values.Count > index) ? ((SSL)values.IO(index)) : new SSL(0);
            }
            /// <summary>
            /// Only values that pass Add's null and TP() check arrive here.
            /// </summary>
            public override IExpressionValue Accumulate(SSL accumulator, IExpressionValue value)
            {
                IExpressionValue result;
                if (isDistinct)
                {
                    result = accumulator;
                }
                else
                {
                    // n() runs before s() is read, and the count replaces the stored value through
                    // Ix.
                    accumulator.n();
                    accumulator.Ix(GetCount(accumulator));
                    result = accumulator;
                }
                return result;
            }
            public override int GetResultType()
            {
                return 11;
            }
        }
        /// <summary>
        /// Same counting, with a long result and result type 12.
        /// </summary>
        private sealed class LongCountAggregator : CountAggregator
        {
            protected override object GetCount(SSL accumulator)
            {
                return accumulator.s();
            }
            public override int GetResultType()
            {
                return 12;
            }
        }
        /// <summary>
        /// Takes the first value when the accumulator's TP() is true, and afterwards any value for
        /// which the accumulator's Iz result is positive.
        /// </summary>
        private sealed class MinAggregator : Aggregator
        {
            public MinAggregator(ColumnInfo valueType) : base(valueType)
            {
            }
            public override IExpressionValue Accumulate(SSL accumulator, IExpressionValue newValue)
            {
                IExpressionValue chosen = accumulator.TP() ? newValue : (accumulator.Iz(newValue) > 0 ? newValue : accumulator);
                accumulator.Ix(chosen.TC());
                return accumulator;
            }
        }
        /// <summary>
        /// Mirror of MinAggregator: a negative Iz result from the accumulator lets the new value
        /// replace it.
        /// </summary>
        private sealed class MaxAggregator : Aggregator
        {
            public MaxAggregator(ColumnInfo valueType) : base(valueType)
            {
            }
            public override IExpressionValue Accumulate(SSL accumulator, IExpressionValue newValue)
            {
                IExpressionValue chosen = accumulator.TP() ? newValue : (accumulator.Iz(newValue) < 0 ? newValue : accumulator);
                accumulator.Ix(chosen.TC());
                return accumulator;
            }
        }
        /// <summary>
        /// Appended to the function name to build an alias for a '*' argument that has none.
        /// </summary>
        private static int aliasCounter = 1;
        /// <summary>
        /// Created by Tu and null until then, so La returns false before binding; qj needs it set.
        /// </summary>
        private Aggregator aggregator;
        private SqlFormulaColumn formulaColumn;
        private IExpressionNode argument;
        private int leftLevel;
        private int rightLevel;
        private ColumnInfo metaInfo;
        /// <summary>
        /// The row last given to Ox, returned by LC.
        /// </summary>
        private IValueRow lastValues;
        /// <summary>
        /// Set once a '*' argument is seen in qL. After that, qL ignores further replacements and
        /// Tu rejects every function but the two count forms.
        /// </summary>
        private bool isStar = false;
        /// <summary>
        /// The function name comes from the formula column's GetColumnName and becomes Tx(). The
        /// column is also registered through TH, so TO can match it.
        /// </summary>
        public AggregateFunctionNode(SqlFormulaColumn sqlFunc, IExpressionNodeInfo owner) : base(sqlFunc.GetColumnName(), owner)
        {
            formulaColumn = sqlFunc;
            TH(sqlFunc);
        }
        /// <summary>
        /// Must be called before Tj, so the aggregator has its accumulator and slot index.
        /// </summary>
        public void Ox(IValueRow values, int index, bool distinct)
        {
            aggregator.Initialize(values, index, distinct);
            lastValues = values;
        }
        /// <summary>
        /// Binds the argument first, asserting that qL has set one, then selects the aggregator.
        /// Count and CountBig are tested before the '*' check, so they alone accept '*'. Any name
        /// that matches none of the listed functions gets DefaultAggregator.
        /// </summary>
        public override void Tu(BoundColumns om)
        {
            Asserts.IsTrue(argument != null);
            argument.Tu(om);
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.Count))
            {
                aggregator = new CountAggregator();
                return;
            }
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.CountBig))
            {
                aggregator = new LongCountAggregator();
                return;
            }
            if (isStar)
            {
                throw new Exception("Aggregate function " + Tx().ToUpper() + " cannot contain '*' argument");
            }
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.Avg))
            {
                aggregator = new AverageAggregator(argument.qr(-1, 0));
                return;
            }
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.Var))
            {
                aggregator = new SampleVarianceAggregator(argument.qr(-1, 0));
                return;
            }
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.VarP))
            {
                aggregator = new PopulationVarianceAggregator(argument.qr(-1, 0));
                return;
            }
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.StDev))
            {
                aggregator = new SampleStdDevAggregator(argument.qr(-1, 0));
                return;
            }
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.StDevP))
            {
                aggregator = new PopulationStdDevAggregator(argument.qr(-1, 0));
                return;
            }
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.Min))
            {
                aggregator = new MinAggregator(argument.qr(-1, 0));
                return;
            }
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.Max))
            {
                aggregator = new MaxAggregator(argument.qr(-1, 0));
                return;
            }
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.Sum))
            {
                aggregator = new SumAggregator(argument.qr(-1, 0));
                return;
            }
            if (RuntimeStringHelpers.EqualsIgnoreCase(Tx(), AggregateFunctionNames.GroupConcat))
            {
                aggregator = new CollectingAggregator(argument.qr(-1, 0));
                return;
            }
            aggregator = new DefaultAggregator(argument.qr(-1, 0));
        }
        protected override IExpressionValue Tj(IValueRow values)
        {
            // A '*' argument is evaluated as the constant LiteralValue.n; otherwise TI is used,
            // which prefers the argument's fixed value.
            IExpressionValue value = isStar ? LiteralValue.n : argument.TI(values);
            return aggregator.Add(value);
        }
        /// <summary>
        /// Reads the finished value from the row slot set in Ox. Tj only accumulates, and its
        /// return value is the running accumulator.
        /// </summary>
        public override IExpressionValue TT(IValueRow values)
        {
            return aggregator.GetResult(values);
        }
        /// <summary>
        /// Only the argument is replaced; oldExpression is never compared. A column reference whose
        /// rk() is '*' becomes a constant '1' argument that keeps its LL() alias or, when that is
        /// empty, gets a generated one such as COUNT_1 when Tx() is COUNT and the counter is 1.
        /// </summary>
        public override void qL(IExpressionNode oldExpression, IExpressionNode newExpression)
        {
            if (isStar)
            {
                return;
            }
            if (newExpression != null && newExpression is ExpressionColumnReference && RuntimeStringHelpers.EqualsIgnoreCase(((ExpressionColumnReference)newExpression).rk(), "*"))
            {
                isStar = true;
                string text = ((ExpressionColumnReference)newExpression).LL();
                if (RuntimeStringHelpers.IsNullOrEmpty(text))
                {
                    text = Tx() + "_" + aliasCounter;
                }
                newExpression = new ConstantArgumentNode(new SqlValueExpression(SqlValueType.NUMBER, "1"), this, text);
            }
            argument = newExpression;
        }
        /// <summary>
        /// Returns null before an argument is set, and otherwise a new one-element list on every
        /// call.
        /// </summary>
        public override RtR<IExpressionNode> Tz()
        {
            RtR<IExpressionNode> result;
            if (argument == null)
            {
                result = null;
            }
            else
            {
                RtR<IExpressionNode> children = new RtR<IExpressionNode>();
                children.Add(argument);
                result = children;
            }
            return result;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override bool LH()
        {
            return argument != null && argument.LH();
        }
        /// <summary>
        /// Also true for CollectingAggregator and for the variance and standard deviation
        /// aggregators, since they all derive from AverageAggregator.
        /// </summary>
        public bool La()
        {
            return aggregator != null && aggregator is AverageAggregator;
        }
        /// <summary>
        /// Compares, case-insensitively, against the literal COUNT only; any other name gives
        /// false.
        /// </summary>
        public bool LW()
        {
            return RuntimeStringHelpers.EqualsIgnoreCase(Tx(), "COUNT");
        }
        /// <summary>
        /// These fixed answers replace ExpressionNode's delegation to the owner.
        /// </summary>
        public override bool LO()
        {
            return false;
        }
        public override bool Lq()
        {
            return true;
        }
        /// <summary>
        /// Delegates to the argument, so an argument must already be set.
        /// </summary>
        public override string Lr()
        {
            return argument.Lr();
        }
        /// <summary>
        /// Falls back to TypeConversions.c of the formula column when the alias is null or empty.
        /// </summary>
        public override string LL()
        {
            string text = formulaColumn.GetAlias();
            return RuntimeStringHelpers.IsNullOrEmpty(text) ? TypeConversions.c(formulaColumn) : text;
        }
        /// <summary>
        /// Unlike ComputedExpressionNode's fixed int.MaxValue, both levels here are stored through
        /// Tv and Tq.
        /// </summary>
        public override int Lj()
        {
            return leftLevel;
        }
        public override void Tv(int level)
        {
            leftLevel = level;
        }
        public override int Lf()
        {
            return rightLevel;
        }
        public override void Tq(int level)
        {
            rightLevel = level;
        }
        public override IExpressionNodeInfo[] Lg()
        {
            IExpressionNodeInfo[] result;
            IExpressionNodeInfo[] items = new IExpressionNodeInfo[1];
            items[0] = this;
            result = items;
            return result;
        }
        /// <summary>
        /// Cached in metaInfo, so the leftLevel of the first call is the one stored;
        /// ExpressionNode.qr also caches and rewraps the result with each caller's level. Tu must
        /// run first, since the data type comes from the aggregator.
        /// </summary>
        protected override ColumnInfo qj(int leftLevel, int rightLevel)
        {
            if (metaInfo != null)
            {
                return metaInfo;
            }
            int dataType = aggregator.GetResultType();
            int precision = Hi.M(dataType);
            int scale = Hi.c(dataType);
            int width = Hi.Br(dataType, precision);
            metaInfo = new MetaInfo(leftLevel, "", "", "", "", Tx(), LL(), dataType, 0, precision, width, scale, false, false, false, true, true, false, false, null, null, null);
            return metaInfo;
        }
        public IValueRow LC()
        {
            return lastValues;
        }
    }
}
