/*
 * Abstract numeric accessors; xC and xP default to narrowing xk's int to byte and short.
 */
namespace dcp210L
{
	internal abstract class SfE
	{
		public abstract int xk();

		public abstract long xe();

		public abstract float xa();

		public abstract double xW();

		public virtual byte xC()
		{
			return (byte)this.xk();
		}

		public virtual short xP()
		{
			return (short)this.xk();
		}
	}
}
