/*
 * Declares operations over complex column values: version history entries, attachments, multiple
 * values and unknown complex values, plus the column and complex column they belong to. Its
 * numeric identity comes from xS. Every conversion (xC, xP, xk, xe, xa, xW), the hash code,
 * equality and ToString use xS, and this replaces SfE's defaults, so byte and short also come from
 * xS. Two instances are equal only with the same runtime type and the same xS.
 */
using System;
using System.Collections.Generic;

namespace dcp210L
{
	internal abstract class Sfi : SfE
	{
		public abstract int xS();

		public abstract DatabaseColumn xD();

		public abstract ComplexColumn xx();

		public abstract int xN();

		/// <summary>
		/// Each of these returns a typed RtR collection of the matching value kind.
		/// </summary>
		public abstract RtR<ComplexValue> xz();

		public abstract RtR<VersionHistoryEntry> NH();

		public abstract RtR<AttachmentValue> NO();

		public abstract RtR<MultipleValue> NB();

		public abstract RtR<UnknownComplexValue> Nv();

		public abstract void Nq();

		public abstract VersionHistoryEntry aC(string name);

		public abstract VersionHistoryEntry LC(string name, DateTime time);

		public abstract AttachmentValue aP(byte[] data);

		public abstract AttachmentValue L(string first, string second, string third, byte[] data, DateTime time, int number);

		public abstract AttachmentValue aS(byte[] data);

		public abstract AttachmentValue r(string first, string second, string third, byte[] data, DateTime time, int number);

		public abstract AttachmentValue aD(AttachmentValue item);

		public abstract AttachmentValue ax(AttachmentValue item);

		public abstract MultipleValue aN(object value);

		public abstract MultipleValue az(MultipleValue item);

		public abstract MultipleValue WH(MultipleValue item);

		public abstract UnknownComplexValue WO(IDictionary<string, object> values);

		public abstract UnknownComplexValue WB(UnknownComplexValue item);

		public abstract UnknownComplexValue Wv(UnknownComplexValue item);

		public abstract void Nu();

		public override byte xC()
		{
			// The cast narrows the int from xS to a byte, and xP likewise narrows it to a short.
			return (byte)this.xS();
		}

		public override short xP()
		{
			return (short)this.xS();
		}

		public override int xk()
		{
			return this.xS();
		}

		public override long xe()
		{
			return (long)this.xS();
		}

		public override float xa()
		{
			return (float)this.xS();
		}

		public override double xW()
		{
			return (double)this.xS();
		}

		public override int GetHashCode()
		{
			return this.xS();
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
				// Equality requires identical runtime types, not just a shared base type.
				bool differentType = (obj == null || base.GetType() != obj.GetType());
				if (differentType)
				{
					result = false;
				}
				else
				{
					int value = this.xS();
					Sfi other = (Sfi)obj;
					bool differentValue = value != other.xS();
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
			return Convert.ToString(this.xS());
		}

		protected Sfi()
		{
		}

		private static long version = 20130319L;
	}
}
