/*
 * A value list that carries two checksums, an evaluation count and a per-instance id taken from a
 * static counter. Values added through Te are flattened one level, so a nested row contributes its
 * elements rather than itself. TW merges another row's elements and folds a scrambled form of that
 * row's checksum into this one, while LN copies the row with its checksums and an evaluation count
 * one higher. GetHashCode covers only the elements, and Lz also mixes in the checksum.
 */
using System;
using System.Collections.Generic;
using dcp210R;

namespace dcp210L
{
    internal class ChecksumRow : RtR<IExpressionValue>, IValueRow, System.Collections.Generic.IList<IExpressionValue>, System.Collections.Generic.ICollection<IExpressionValue>, System.Collections.Generic.IEnumerable<IExpressionValue>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Changed by TW and returned by LS.
        /// </summary>
        private int checksum;
        private int evalCount = 1;
        /// <summary>
        /// Equal to checksum at construction, but afterwards changed only through TC(int); TW does
        /// not touch it.
        /// </summary>
        private int storedChecksum = 0;
        /// <summary>
        /// Shared by all instances and incremented on each construction, giving each row its id.
        /// </summary>
        private static int nextId = 0;
        /// <summary>
        /// Modulus used by Scramble; num*num stays inside ulong for any input whose size is below it.
        /// </summary>
        private static long modulus = 4294967291L;
        private int id = ChecksumRow.nextId++;
        public ChecksumRow(int csum)
        {
            checksum = csum;
            storedChecksum = csum;
            evalCount = 1;
        }
        /// <summary>
        /// Copies elements through Te, so nested rows in the source are flattened, then takes both
        /// checksums from the source along with the given count.
        /// </summary>
        protected ChecksumRow(IValueRow values, int evalcount)
        {
            System.Collections.Generic.IEnumerator<IExpressionValue> enumerator = values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    IExpressionValue current = enumerator.Current;
                    Te(current);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            checksum = values.LS();
            storedChecksum = values.rH();
            evalCount = evalcount;
        }
        public int LS()
        {
            return checksum;
        }
        public int LD()
        {
            return evalCount;
        }
        public int rH()
        {
            return storedChecksum;
        }
        public void TC(int val)
        {
            storedChecksum = val;
        }
        protected virtual ChecksumRow rO()
        {
            return new ChecksumRow(this, evalCount + 1);
        }
        public IValueRow LN()
        {
            return rO();
        }
        public virtual void Te(IExpressionValue value)
        {
            // Only one level is expanded: the nested row's elements go through Add, not Te.
            if (value is IValueRow)
            {
                System.Collections.Generic.IEnumerator<IExpressionValue> enumerator = ((IValueRow)value).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        IExpressionValue current = enumerator.Current;
                        Add(current);
                    }
                    return;
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
            }
            Add(value);
        }
        public void Ta(IExpressionValue val)
        {
            M(0, val);
        }
        /// <summary>
        /// Below the modulus, returns the square of the absolute value reduced by the modulus, or
        /// the modulus minus that square when num exceeds half the modulus; larger inputs come back
        /// unchanged. For example, 3 gives 9, and modulus − 1 squares to 1 and so gives modulus −
        /// 1. Math.Abs throws OverflowException for long.MinValue.
        /// </summary>
        private long Scramble(long num)
        {
            long result;
            if (num < ChecksumRow.modulus)
            {
                long square = (long)((ulong)Math.Abs(num) * (ulong)Math.Abs(num) % (ulong)ChecksumRow.modulus);
                result = ((num <= ChecksumRow.modulus / 2L) ? square : (ChecksumRow.modulus - square));
                return result;
            }
            result = num;
            return result;
        }
        public override int GetHashCode()
        {
            int hash = 1;
            SQA<IExpressionValue> enumerator = s();
            try
            {
                while (enumerator.MoveNext())
                {
                    IExpressionValue current = enumerator.Current;
                    // The seed 1 and factor 31 combine the element hashes in order; null elements
                    // add 0.
                    hash = 31 * hash + ((current == null) ? 0 : current.GetHashCode());
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            return hash;
        }
        public int Lz()
        {
            // Seeded with checksum + 1, so rows with equal elements but different checksums differ
            // here while their GetHashCode stays equal.
            int hash = checksum + 1;
            SQA<IExpressionValue> enumerator = s();
            try
            {
                while (enumerator.MoveNext())
                {
                    IExpressionValue current = enumerator.Current;
                    hash = 31 * hash + ((current == null) ? 0 : current.GetHashCode());
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            return hash;
        }
        public void TW(IValueRow values)
        {
            System.Collections.Generic.IEnumerator<IExpressionValue> enumerator = values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    IExpressionValue current = enumerator.Current;
                    Te(current);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            // The other row's checksum is scrambled, raised by 1000000 and scrambled again before
            // the int cast. A checksum of 0 gives Scramble(1000000) = 3567588488 before that cast.
            checksum += (int)Scramble(Scramble(values.LS()) + 1000000L);
        }
        /// <summary>
        /// Boxes the element-only GetHashCode, not Lz.
        /// </summary>
        public object TC()
        {
            return GetHashCode();
        }
        public int Lx()
        {
            return id;
        }
    }
}
