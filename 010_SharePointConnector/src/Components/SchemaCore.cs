namespace SharePointConnector
{
	/// <summary>
	/// SchemaCore: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SchemaCore
	{
		public SchemaCore(SharePointConnector.SchemaWrapper arg0, object arg1)
		{
		}

		public string b()
		{
			throw new System.NotImplementedException("SchemaCore.b");
		}

		public void c(string arg0)
		{
			throw new System.NotImplementedException("SchemaCore.c");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("SchemaCore.Dispose");
		}

		public void F(string arg0)
		{
			throw new System.NotImplementedException("SchemaCore.F");
		}

		public void h(string arg0)
		{
			throw new System.NotImplementedException("SchemaCore.h");
		}

		public string I()
		{
			throw new System.NotImplementedException("SchemaCore.I");
		}

		public void I(bool arg0)
		{
			throw new System.NotImplementedException("SchemaCore.I");
		}

		public void k(bool arg0)
		{
			throw new System.NotImplementedException("SchemaCore.k");
		}

		public void O(bool arg0)
		{
			throw new System.NotImplementedException("SchemaCore.O");
		}

		public void P(string arg0)
		{
			throw new System.NotImplementedException("SchemaCore.P");
		}

		public void PO(string arg0)
		{
			throw new System.NotImplementedException("SchemaCore.PO");
		}

		public System.Collections.ArrayList q()
		{
			throw new System.NotImplementedException("SchemaCore.q");
		}

		public void q(string arg0)
		{
			throw new System.NotImplementedException("SchemaCore.q");
		}

		public void r()
		{
			throw new System.NotImplementedException("SchemaCore.r");
		}

		public void r(string arg0)
		{
			throw new System.NotImplementedException("SchemaCore.r");
		}

		public void U(string arg0)
		{
			throw new System.NotImplementedException("SchemaCore.U");
		}

		public void X(string arg0)
		{
			throw new System.NotImplementedException("SchemaCore.X");
		}
	}
}
