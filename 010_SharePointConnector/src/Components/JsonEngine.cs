namespace SharePointConnector
{
	/// <summary>
	/// JsonEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonEngine
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the JsonReaderWrapper or
		/// to the second object.
		/// </summary>
		public JsonEngine(SharePointConnector.JsonReaderWrapper arg0, object arg1)
		{
		}

		public void a(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.a");
		}

		public void b(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.b");
		}

		public System.Collections.ArrayList c()
		{
			throw new System.NotImplementedException("JsonEngine.c");
		}

		public void c(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.c");
		}

		public void D()
		{
			throw new System.NotImplementedException("JsonEngine.D");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("JsonEngine.Dispose");
		}

		public string F()
		{
			throw new System.NotImplementedException("JsonEngine.F");
		}

		public void F(bool arg0)
		{
			throw new System.NotImplementedException("JsonEngine.F");
		}

		public int Gc(int arg0)
		{
			throw new System.NotImplementedException("JsonEngine.Gc");
		}

		public bool GF(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.GF");
		}

		public string GX(int arg0)
		{
			throw new System.NotImplementedException("JsonEngine.GX");
		}

		public bool h(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.h");
		}

		public void I()
		{
			throw new System.NotImplementedException("JsonEngine.I");
		}

		public void I(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.I");
		}

		public void J(bool arg0)
		{
			throw new System.NotImplementedException("JsonEngine.J");
		}

		public void l(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.l");
		}

		public string M()
		{
			throw new System.NotImplementedException("JsonEngine.M");
		}

		public void M(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("JsonEngine.M");
		}

		public void n(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.n");
		}

		public string P()
		{
			throw new System.NotImplementedException("JsonEngine.P");
		}

		public int q()
		{
			throw new System.NotImplementedException("JsonEngine.q");
		}

		public void s(bool arg0)
		{
			throw new System.NotImplementedException("JsonEngine.s");
		}

		public string U()
		{
			throw new System.NotImplementedException("JsonEngine.U");
		}

		public void U(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.U");
		}

		public string w(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.w");
		}

		public int Wn()
		{
			throw new System.NotImplementedException("JsonEngine.Wn");
		}

		public void X()
		{
			throw new System.NotImplementedException("JsonEngine.X");
		}

		public void X(string arg0)
		{
			throw new System.NotImplementedException("JsonEngine.X");
		}
	}
}
