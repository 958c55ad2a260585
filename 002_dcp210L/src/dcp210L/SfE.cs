namespace dcp210L
{
	/// <summary>
	/// Base number holder: byte and short values come from narrowing the int value.
	/// </summary>
	internal abstract class SfE
	{
		public abstract int xk();

		public abstract long xe();

		public abstract float xa();

		public abstract double xW();

		public virtual byte xC()
		{
			byte result = (byte)this.xk();
			return result;
		}

		public virtual short xP()
		{
			short result = (short)this.xk();
			return result;
		}
	}
}
