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
		/// naming the columns (blank names become ColN), blank lines skipped, no row limit; a
		/// schema.ini (in the item's file location, else beside the file) overrides the delimiter
		/// (Format: CSVDelimited, TabDelimited, Delimited(x), FixedLength), the header line
		/// (ColNameHeader) and names the columns (ColN=name type [Width n]).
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
			if (!StringUtil.IsNullOrEmpty(options.L))
			{
				SchemaIniParser schema = new SchemaIniParser(options.L, arg1.GetAttr("filelocation"), null, (SessionStore)arg2, arg0.GetObject("connection") as ConnectionInfo, false, null);
				if (schema.EnsureSchemaFile(arg0, arg1) && schema.LoadSchema())
				{
					options.G = schema;
					options.P = schema.GetSeparator();
					options.v = schema.IsFixedWidth();
					if (schema.IsHeaderPresent())
					{
						options.r = schema.GetColNameHeader();
					}
				}
			}
			return options;
		}

		public SharePointConnector.SchemaIniParser G;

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
