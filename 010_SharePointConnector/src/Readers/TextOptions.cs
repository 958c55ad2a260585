namespace SharePointConnector
{
	/// <summary>
	/// TextOptions: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class TextOptions
	{
		public object c;

		public int csw;

		public int csx;

		public string csy;

		public bool csz;

		public object ctb;

		public object ctc;

		public bool ctd;

		public bool cte;

		public string d;

		public bool e;

		public static SharePointConnector.TextOptions g(RSSBus.RSBContext arg0, RSSBus.RSBItem arg1, object arg2)
		{
			throw new System.NotImplementedException("TextOptions.g");
		}

		public dynamic G;

		public bool h;

		public bool J;

		public SharePointConnector.TextSchema K;

		public string L;

		public bool n;

		public object o;

		public object P;

		public bool q;

		public bool r;

		public object S;

		public string u;

		public int U;

		public bool v;

		public bool y;
	}
}
