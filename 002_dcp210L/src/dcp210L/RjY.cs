using System;
using dcp210R;

namespace dcp210L
{
    /// <summary>
    /// Three-valued logic: true, false and unknown, where unknown holds a null value.
    /// </summary>
    internal class RjY : LiteralValue
    {
        public static RjY bnq = new RjY(true);
        public static RjY X = new RjY(false);
        public static RjY p = new RjY();
        /// <summary>
        /// OR: any true gives true, both false gives false, anything else is unknown.
        /// </summary>
        public static RjY M(ROZ left, ROZ right)
        {
            RjY result;
            if (left.Equals(RjY.bnq) || right.Equals(RjY.bnq))
            {
                result = RjY.bnq;
            }
            else
            {
                if (left.Equals(RjY.X) && right.Equals(RjY.X))
                {
                    result = RjY.X;
                }
                else
                {
                    result = RjY.p;
                }
            }
            return result;
        }
        /// <summary>
        /// AND: both true gives true, any false gives false, anything else is unknown.
        /// </summary>
        public static RjY o(ROZ left, ROZ right)
        {
            RjY result;
            if (left.Equals(RjY.bnq) && right.Equals(RjY.bnq))
            {
                result = RjY.bnq;
            }
            else
            {
                if (!left.Equals(RjY.X) && !right.Equals(RjY.X))
                {
                    result = RjY.p;
                }
                else
                {
                    result = RjY.X;
                }
            }
            return result;
        }
        private RjY() : base(null, null)
        {
        }
        private RjY(bool value) : base(value, value ? "true" : "false")
        {
        }
        public override string ToString()
        {
            object obj = TC();
            string result = (obj == null) ? LiteralValue.j.ToString() : base.ToString();
            return result;
        }
        public override ROZ rB()
        {
            object obj = TC();
            ROZ result = (obj == null) ? new RjY() : new RjY((bool)obj);
            return result;
        }
        public override int GetHashCode()
        {
            object obj = TC();
            // Each of the three states has its own fixed hash.
            int result = (obj == null) ? -2147483647 : ((bool)obj ? 2147483647 : 0);
            return result;
        }
    }
}
