/*
 * Wraps a value together with an integer data type code that TD returns, defaulting to -99 when
 * none is given.
 */
using dcp210R;

namespace dcp210L
{
    internal class TypedValueWrapper : ExpressionValue, IExpressionValue
    {
        private int dataType;
        public TypedValueWrapper(object obj) : this(obj, -99)
        {
        }
        public TypedValueWrapper(object obj, int dataType) : base(obj)
        {
            this.dataType = dataType;
        }
        public override int TD()
        {
            return dataType;
        }
    }
}
