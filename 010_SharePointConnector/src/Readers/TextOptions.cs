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

		/// <summary>
		/// The options of a read of the item's URI: comma-delimited, double-quoted, the first line
		/// naming the columns (blank names become ColN), blank lines skipped, no row limit.
		/// </summary>
		public static SharePointConnector.TextOptions g(RSSBus.RSBContext arg0, RSSBus.RSBItem arg1, object arg2)
		{
			TextOptions options = new TextOptions();
			options.L = arg1.GetAttr("uri");
			options.P = ",";
			options.S = "\"";
			options.r = true;
			options.y = true;
			options.cte = true;
			options.csx = -1;
			return options;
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
