using System;

namespace dcp210L
{
	/// <summary>
	/// Number holder whose numeric forms, hash, equality and text all come from NI(). Byte and
	/// short use the base class narrowing of xk().
	/// </summary>
	internal abstract class SfQ : SfE
	{
		public abstract int NI();

		public abstract ComplexColumnKind NT();

		public override int xk()
		{
			int result = this.NI();
			return result;
		}

		public override long xe()
		{
			long result = (long)this.NI();
			return result;
		}

		public override float xa()
		{
			float result = (float)this.NI();
			return result;
		}

		public override double xW()
		{
			double result = (double)this.NI();
			return result;
		}

		public override int GetHashCode()
		{
			int result = this.NI();
			return result;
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
				// Equality needs the same runtime type as well as the same NI() value.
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
			string result = Convert.ToString(this.NI());
			return result;
		}

		protected SfQ()
		{
		}

		private static long version = 20130318L;
	}
}
