namespace SharePointConnector
{
	/// <summary>
	/// FlagItem: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FlagItem
	{
		public void b(int arg0)
		{
			throw new System.NotImplementedException("FlagItem.b");
		}

		public void c(string arg0)
		{
			throw new System.NotImplementedException("FlagItem.c");
		}

		public bool EB()
		{
			throw new System.NotImplementedException("FlagItem.EB");
		}

		public int EC()
		{
			throw new System.NotImplementedException("FlagItem.EC");
		}

		public string EG()
		{
			throw new System.NotImplementedException("FlagItem.EG");
		}

		public bool Ej()
		{
			throw new System.NotImplementedException("FlagItem.Ej");
		}

		public bool Em()
		{
			throw new System.NotImplementedException("FlagItem.Em");
		}

		public bool EN()
		{
			throw new System.NotImplementedException("FlagItem.EN");
		}

		public void h(bool arg0)
		{
			throw new System.NotImplementedException("FlagItem.h");
		}

		public void jc(bool arg0)
		{
			throw new System.NotImplementedException("FlagItem.jc");
		}

		public void jk(string arg0)
		{
			throw new System.NotImplementedException("FlagItem.jk");
		}

		public void jV(int arg0)
		{
			throw new System.NotImplementedException("FlagItem.jV");
		}

		public void P(string arg0)
		{
			throw new System.NotImplementedException("FlagItem.P");
		}

		public void U(bool arg0)
		{
			throw new System.NotImplementedException("FlagItem.U");
		}

		public void V(string arg0)
		{
			throw new System.NotImplementedException("FlagItem.V");
		}
	}
}
