namespace SharePointConnector
{
	/// <summary>
	/// ParserEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ParserEngine
	{
		public ParserEngine(SharePointConnector.XmlReaderWrapper arg0, object arg1)
		{
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("ParserEngine.Dispose");
		}

		public System.Collections.ArrayList ja()
		{
			throw new System.NotImplementedException("ParserEngine.ja");
		}

		public System.Collections.ArrayList jb()
		{
			throw new System.NotImplementedException("ParserEngine.jb");
		}

		public System.Collections.ArrayList jg()
		{
			throw new System.NotImplementedException("ParserEngine.jg");
		}

		public void jh()
		{
			throw new System.NotImplementedException("ParserEngine.jh");
		}

		public void jX()
		{
			throw new System.NotImplementedException("ParserEngine.jX");
		}

		public void kA(string arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kA");
		}

		public void kD(bool arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kD");
		}

		public void ke(bool arg0)
		{
			throw new System.NotImplementedException("ParserEngine.ke");
		}

		public bool kf(string arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kf");
		}

		public void kh(string arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kh");
		}

		public string kl(string arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kl");
		}

		public void kN(string arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kN");
		}

		public void kq(bool arg0)
		{
			throw new System.NotImplementedException("ParserEngine.kq");
		}

		public void ky(bool arg0)
		{
			throw new System.NotImplementedException("ParserEngine.ky");
		}

		public string pa()
		{
			throw new System.NotImplementedException("ParserEngine.pa");
		}

		public string pg()
		{
			throw new System.NotImplementedException("ParserEngine.pg");
		}

		public string ph()
		{
			throw new System.NotImplementedException("ParserEngine.ph");
		}

		public string pl()
		{
			throw new System.NotImplementedException("ParserEngine.pl");
		}

		public string pn()
		{
			throw new System.NotImplementedException("ParserEngine.pn");
		}

		public string pU()
		{
			throw new System.NotImplementedException("ParserEngine.pU");
		}

		public string py()
		{
			throw new System.NotImplementedException("ParserEngine.py");
		}

		public void U(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("ParserEngine.U");
		}

		public string w(string arg0)
		{
			throw new System.NotImplementedException("ParserEngine.w");
		}
	}
}
