namespace SharePointConnector
{
	/// <summary>
	/// dOd: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class dOd
	{
		public void f(int arg0)
		{
			throw new System.NotImplementedException("dOd.f");
		}

		public void i(string arg0, int arg1, string arg2)
		{
			throw new System.NotImplementedException("dOd.i");
		}

		public void K(string arg0, string arg1, bool arg2, long arg3, string arg4)
		{
			throw new System.NotImplementedException("dOd.K");
		}

		public void m(string arg0)
		{
			throw new System.NotImplementedException("dOd.m");
		}

		public void Qo(int arg0, string arg1)
		{
			throw new System.NotImplementedException("dOd.Qo");
		}

		/// <summary>An FTP transfer: direction, bytes so far, percent done and the data.</summary>
		public virtual void x(int arg0, long arg1, int arg2, byte[] arg3)
		{
			throw new System.NotImplementedException("dOd.x");
		}

		/// <summary>A server certificate the client does not trust (its bytes, subject, issuer and
		/// status): a listener accepts it by setting arg4[0]; this one leaves it as the client judged it.</summary>
		public virtual void x(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4)
		{
		}

		public void Y(int arg0)
		{
			throw new System.NotImplementedException("dOd.Y");
		}

		public void Y(int arg0, string arg1)
		{
			throw new System.NotImplementedException("dOd.Y");
		}
	}
}
