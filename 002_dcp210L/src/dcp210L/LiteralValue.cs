/*
 * A constant value with display text. The usual setter Ix is disabled, so only IN can change the
 * value, and rB makes a new literal with the same value, text and type. n holds 1, and j stands
 * for null.
 */
using dcp210R;

namespace dcp210L
{
    internal class LiteralValue : TypedValueWrapper
    {
        public static LiteralValue n = new LiteralValue(1, "1");
        public static LiteralValue j = new LiteralValue(null, "<null>");
        private string text;
        public LiteralValue(object value, string text) : this(value, text, -99)
        {
        }
        public LiteralValue(object value, string text, int dataType) : base(value, dataType)
        {
            this.text = text;
        }
        public virtual IExpressionValue rB()
        {
            return new LiteralValue(TC(), text, TD());
        }
        public override void Ix(object value)
        {
        }
        public override void IN(object value)
        {
            base.Ix(value);
        }
        public override string ToString()
        {
            return (text == null) ? j.ToString() : text;
        }
    }
}
