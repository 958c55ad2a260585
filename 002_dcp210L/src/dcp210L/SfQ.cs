/*
 * Derives every numeric accessor, the hash code, equality and ToString from the single int
 * returned by NI. xk, xe, xa and xW convert NI to int, long, float and double, and GetHashCode
 * returns it unchanged. Two instances are equal only when they share the same runtime type and the
 * same NI.
 */
using System;

namespace dcp210L
{
	internal abstract class SfQ : SfE
	{
		public abstract int NI();

		public abstract ComplexColumnKind NT();

		public override int xk()
		{
			return this.NI();
		}

		public override long xe()
		{
			return (long)this.NI();
		}

		public override float xa()
		{
			return (float)this.NI();
		}

		public override double xW()
		{
			return (double)this.NI();
		}

		public override int GetHashCode()
		{
			return this.NI();
		}

		public override bool Equals(object obj)
		{
			bool same = this == obj;
			bool result;
			if (same)
			{
				result = true;
			}
			else
			{
				// The runtime types must match exactly, so instances of two different subclasses
				// with the same NI are unequal.
				bool differentType = (obj == null || base.GetType() != obj.GetType());
				if (differentType)
				{
					result = false;
				}
				else
				{
					int value = this.NI();
					SfQ other = (SfQ)obj;
					bool differentValue = value != other.NI();
					if (differentValue)
					{
						result = false;
					}
					else
					{
						result = true;
					}
				}
			}
			return result;
		}

		public override string ToString()
		{
			return Convert.ToString(this.NI());
		}

		protected SfQ()
		{
		}

		private static long version = 20130318L;
	}
}
