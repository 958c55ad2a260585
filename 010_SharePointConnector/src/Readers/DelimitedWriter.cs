namespace SharePointConnector
{
	/// <summary>
	/// DelimitedWriter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DelimitedWriter : IRowWriter
	{
		public DelimitedWriter(SharePointConnector.IRowSource arg0, object arg1, bool arg2, object arg3)
		{
		}

		public void M(object arg0)
		{
			throw new System.NotImplementedException("DelimitedWriter.M");
		}

		public void P(object arg0)
		{
			throw new System.NotImplementedException("DelimitedWriter.P");
		}

		public void U(object arg0)
		{
			throw new System.NotImplementedException("DelimitedWriter.U");
		}

		public void V(object arg0)
		{
			throw new System.NotImplementedException("DelimitedWriter.V");
		}
		public void K(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("DelimitedWriter.K");
		}

		public void N()
		{
			throw new System.NotImplementedException("DelimitedWriter.N");
		}
	}
}
