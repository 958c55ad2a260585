/*
 * Turns paging settings on a request item, plus the LIMIT and OFFSET of the parsed SQL query, into
 * request parameters, output mappings and a rows@next continuation value. It also routes provider
 * operations to XML, JSON or CSV handlers by the item's format attribute. HttpAdoPager wraps one
 * PagingInfo, which picks a paging mode from the item's attributes at construction and keeps the
 * current page's position or token between calls. For a page, ReadInput, SetOutputMapping and
 * ApplyRequestParams run in that order, and SetOutputOffset and HasMorePages then decide the next
 * rows@next. The ProviderOperationBase subclasses build a request item with Initialize and then
 * call the operation that ResolveOperation returns for a fixed name.
 */
namespace SharePointConnector
{
	using System;
	using EvdeFen.Sql;
	using RSSBus;

	/// <summary>
	/// When no item is given at construction, myPager stays null, every method here returns without
	/// effect and HasMorePages gives false.
	/// </summary>
	internal class HttpAdoPager
	{
		private PagingInfo myPager;

		/// <summary>
		/// Takes the parsed query from the context under "query"; a non-SqlParser object stored
		/// there makes the cast throw.
		/// </summary>
		public HttpAdoPager(RSBItem b, RSBContext c) : this(b, (SqlParser) c.GetObject("query"))
		{
		}

		public HttpAdoPager(RSBItem b, SqlParser c)
		{
			int d;
			int e;
			SqlStatement f;
			SqlQueryStatement g;

			if (b != null)
			{
				d = 0;
				e = 0;

				// Only a SqlQueryStatement supplies LIMIT and OFFSET; any other statement or a
				// null parser leaves both at 0, which PagingInfo reads as no server limit and no
				// offset.
				f = c == null ? null : c.GetStatement();

				if (f is SqlQueryStatement)
				{
					g = (SqlQueryStatement) f;
					d = g.GetLimit();
					e = g.GetOffset();
				}
				myPager = new PagingInfo(b, d, e);
			}
		}
		public void ApplyPaging(RSBItem b, RSBContext c)
		{
			ApplyPaging(b, c, false);
		}

		/// <summary>
		/// d chooses between the two mapping styles in SetOutputMapping; paging type 0 means no
		/// paging attribute was set, so nothing is mapped or added.
		/// </summary>
		public void ApplyPaging(RSBItem b, RSBContext c, bool d)
		{
			if (myPager != null && b != null && c != null)
			{
				if (myPager.GetPagingType() > 0)
				{
					// ReadInput must come first: it loads the position or token from the rows@next
					// input, which ApplyRequestParams then writes into the request.
					myPager.ReadInput(c);
					myPager.SetOutputMapping(b, d);
					myPager.ApplyRequestParams(b);
				}
			}
		}

		public void SetOutputOffset(RSBItem b)
		{
			if (myPager != null)
			{
				myPager.SetOutputOffset(b);
			}
		}

		/// <summary>
		/// Token-mode variant that puts the output mapping on e and the token parameter on b, so
		/// the response mapping and the request can be different items.
		/// </summary>
		public void SetPagingParams(RSBItem b, RSBContext c, bool d, RSBItem e)
		{
			if (myPager != null)
			{
				int f = myPager.GetPagingType();
				// Only type 2 (token paging) gets past this switch; every other type, including 0,
				// throws.
				switch (f)
				{
					case 2:
					{
						break;
					}

					default:
					{
						throw new RSBException("HttpAdoPager", "SetPagingParams with both input and _input need only be called for TOKEN type");
					}
				}

				myPager.ReadInput(c);
				myPager.SetOutputMapping(e, d);
				myPager.ApplyRequestParams(b);
			}
		}

		public bool HasMorePages(RSBItem b)
		{
			bool c;
			if (myPager != null)
			{
				c = myPager.HasMorePages(b);
			}
			else
			{
				c = false;
			}

			return c;
		}
	}

	/// <summary>
	/// Holds one paging configuration and the per-page state: clientPosition and pageToken come
	/// from the rows@next input, and clientPositionCounter counts SetOutputOffset calls within the
	/// current page.
	/// </summary>
	internal sealed class PagingInfo
	{
		private string pageParamOut;
		private string pageTokenPath;
		private string pageSizeOut;
		private string pageToken;
		/// <summary>
		/// Path from the hasmorepath attribute; its prefix class from GetPathType is kept in
		/// hasMorePaginationout.
		/// </summary>
		private string HasMorePosition;
		private string baseUrl;
		private int clientPosition;
		/// <summary>
		/// Step from the ';' suffix of pageoffsetparam or pagenumberparam: for offsets it is the
		/// start position used when rows@next is 0, and for page numbers it is the default first
		/// page.
		/// </summary>
		private int pageParamInc;
		private int clientPositionCounter;
		private int queryOffset;
		/// <summary>
		/// LIMIT of the SQL query, or 0 when there is none.
		/// </summary>
		private int serverSizeLimit;
		/// <summary>
		/// GetPathType class of the offset, number or token parameter, or of the next-URL path in
		/// mode 4; AddRequestParam sends 0 as a paramname#/paramvalue# pair and 1 into the JSON
		/// body.
		/// </summary>
		private int dataFormatIn;
		private int pageSizeContainerType;
		private int hasMorePaginationout;

		public int GetPagingType()
		{
			return mode;
		}

		public bool HasMorePages(RSBItem b)
		{
			bool f;
			// When hasmorepath is set, a false flag ends paging: a header path is read as an
			// attribute directly, any other path through the hasmorepages column the mappings
			// created. An absent or unparsable value counts as true, and RSBException is ignored.
			if (!StringUtil.IsNullOrEmpty(HasMorePosition))
			{
				try
				{
					if (hasMorePaginationout == 3)
					{
						if (!StringUtil.ToBool(b.GetAttr(HasMorePosition), true))
						{
							b.SetAttr("rows@next", (string) null);
							return false;
						}
					}
					else
					{
						if (!StringUtil.ToBool(b.GetAttr("hasmorepages"), true))
						{
							b.SetAttr("rows@next", (string) null);
							return false;
						}
					}
				}
				catch (RSBException)
				{
				}
			}

			// Without a false flag the result depends only on mode: offset and page-number paging
			// report true, URL paging only when its path is a header: path, and token paging and
			// no paging report false.
			if (mode == 4)
			{
				f = this.dataFormatIn == 3;
			}
			else
			{
				f = mode == 1 || mode == 3;
			}
			return f;
		}
		/// <summary>
		/// Paging mode set by ReadSettings: 0 none, 1 pageoffsetparam, 2 pagetokenpath with
		/// pagetokenparam, 3 pagenumberparam, 4 pageurlpath.
		/// </summary>
		private int mode = 0;

		public PagingInfo(RSBItem b, int c, int f)
		{
			// DetectParameterLocations classifies the names ReadSettings stores, so it must run
			// second.
			ReadSettings(b, c, f);
            this.DetectParameterLocations();
		}

		/// <summary>
		/// Attributes are checked in a fixed priority: pageurlpath, then pageoffsetparam, then
		/// pagenumberparam, then pagetokenpath, and the first one present decides the mode; a
		/// negative limit or offset becomes 0.
		/// </summary>
		private void ReadSettings(RSBItem b, int c, int f)
		{
			string[] j;
			string[] n;

			if (c > 0)
			{
				serverSizeLimit = c;
			}
			else
			{
				serverSizeLimit = 0;
			}

			if (f > 0)
			{
				queryOffset = f;
			}
			else
			{
				queryOffset = 0;
			}

			// hasmorepath is read in every mode, including mode 0.
			if (!StringUtil.IsNullOrEmpty(b.GetAttr("hasmorepath")))
			{
				HasMorePosition = b.GetAttr("hasmorepath");
				hasMorePaginationout = this.GetPathType(HasMorePosition);
			}

			if (!StringUtil.IsNullOrEmpty(b.GetAttr("pageurlpath")))
			{
				mode = 4;
				pageTokenPath = b.GetAttr("pageurlpath");
				// In URL mode a page size is kept only when both pagesize and pagesizeparam are
				// set; otherwise pageSize stays 0 and no size parameter is sent.
				if (!StringUtil.IsNullOrEmpty(b.GetAttr("pagesize")))
				{
					if (!StringUtil.IsNullOrEmpty(b.GetAttr("pagesizeparam")))
					{
						pageSize = StringUtil.ParseInt(b.GetAttr("pagesize"), 0);
						pageSizeOut = b.GetAttr("pagesizeparam");
					}
				}
			}
			else
			{
				if (!StringUtil.IsNullOrEmpty(b.GetAttr("pageoffsetparam")))
				{
					mode = 1;
					// For example, "start;1" gives pageParamOut "start" and step 1, "start" alone
					// gives step 0, and an unparsable suffix gives 1.
					j = StringUtil.Split(b.GetAttr("pageoffsetparam"), ";");
					pageParamOut = j[0];
					if (j.Length > 1)
					{
						pageParamInc = StringUtil.ParseInt(j[1], 1);
					}
					else
					{
						pageParamInc = 0;
					}

					pageSizeOut = b.GetAttr("pagesizeparam");
					pageSize = StringUtil.ParseInt(b.GetAttr("pagesize"), 0);
					// The size is capped at the query LIMIT only when a size parameter is sent:
					// pagesize 500 with LIMIT 50 and a pagesizeparam becomes 50.
					if (serverSizeLimit > 0 && pageSize > serverSizeLimit && !StringUtil.IsNullOrEmpty(pageSizeOut))
					{
						pageSize = serverSizeLimit;
					}

					// Offset paging cannot advance without a page size, so 0 or an unparsable
					// pagesize is rejected.
					if (pageSize == 0)
					{
						throw new RSBException("PagingInfo", "pagesize must be set to an integer greater than 0 representing the page size if pageoffsetparam is set.");
					}

					if (pageParamOut.Length < 1)
					{
						throw new RSBException("PagingInfo", "pageoffsetparam must be the name of the api query parameter for specifying the offset.");
					}
				}
				else
				{
					if (!StringUtil.IsNullOrEmpty(b.GetAttr("pagenumberparam")))
					{
						mode = 3;
						n = StringUtil.Split(b.GetAttr("pagenumberparam"), ";");
						pageParamOut = n[0];
						if (n.Length > 1)
						{
							pageParamInc = StringUtil.ParseInt(n[1], 1);
						}
						else
						{
							// Page numbers start at 1 unless the suffix says otherwise, as in
							// "page;0" for zero-based pages.
							pageParamInc = 1;
						}

						pageSizeOut = b.GetAttr("pagesizeparam");
						pageSize = StringUtil.ParseInt(b.GetAttr("pagesize"), 0);
						// Here pagesize may be omitted unless a size parameter is named.
						if (!StringUtil.IsNullOrEmpty(pageSizeOut) && pageSize == 0)
						{
							throw new RSBException("PagingInfo", "pagesize must be set to the desired page size if pagesizeparam is set.");
						}
					}
					else
					{
						if (!StringUtil.IsNullOrEmpty(b.GetAttr("pagetokenpath")))
						{
							if (StringUtil.IsNullOrEmpty(b.GetAttr("pagetokenparam")))
							{
								throw new RSBException("PagingInfo", "pagetokenpath must be accompanied by pagetokenparam which specifies the query parameter name of the paging token input.");
							}

							mode = 2;
							pageParamOut = b.GetAttr("pagetokenparam");
							pageTokenPath = b.GetAttr("pagetokenpath");
							if (pageParamOut.Length < 1)
							{
								throw new RSBException("PagingInfo", "pagetokenparam must contain the query parameter name of the page token input.");
							}

							if (pageTokenPath.Length < 1)
							{
								throw new RSBException("PagingInfo", "pagetokenpath must contain the xpath of the paging token output.");
							}
						}
						else
						{
							// A token parameter without a token path is rejected; with neither
							// attribute set, mode stays 0.
							if (!StringUtil.IsNullOrEmpty(b.GetAttr("pagetokenparam")) && StringUtil.IsNullOrEmpty(b.GetAttr("pagetokenpath")))
							{
								throw new RSBException("PagingInfo", "pagetokenparam must be accompanied by pagetokenpath which specifies the xpath of the paging token output.");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Classifies a path by its prefix: "/" or "$." gives 1, "header:" gives 3, "{" gives 2,
		/// and anything else gives 0. The comparison is case-sensitive, and a null argument throws.
		/// </summary>
		private int GetPathType(string b)
		{
			int c;
			if (b.StartsWith("/") || b.StartsWith("$."))
			{
				c = 1;
			}
			else
			{
				if (b.StartsWith("header:"))
				{
					c = 3;
				}
				else
				{
					if (b.StartsWith("{"))
					{
						c = 2;
					}
					else
					{
						c = 0;
					}
				}
			}

			return c;
		}

		private void DetectParameterLocations()
		{
			// With no paging nothing is classified; pageParamOut takes precedence, so in URL mode,
			// where it is never set, the type comes from pageTokenPath.
			if (mode == 0)
			{
				return;
			}

			if (!StringUtil.IsNullOrEmpty(pageParamOut))
			{
				this.dataFormatIn = this.GetPathType(pageParamOut);
			}
			else
			{
				if (!StringUtil.IsNullOrEmpty(pageTokenPath))
				{
					this.dataFormatIn = this.GetPathType(pageTokenPath);
				}
			}

			if (!StringUtil.IsNullOrEmpty(pageSizeOut))
			{
				pageSizeContainerType = this.GetPathType(pageSizeOut);
			}
		}

		private void MapTokenOutput(RSBItem b, bool c)
		{
			// With c true, a "/" token path becomes an element mapping and any other path becomes
			// a row-column alias, both named rows@next; with c false both the token and the
			// has-more flag use element mappings whatever the path form.
			if (c == true)
			{
				if (pageTokenPath.StartsWith("/"))
				{
					b.SetAttr("elementmappath#", pageTokenPath);
					b.SetAttr("elementmapname#", "rows@next");
				}
				else
				{
					b.SetAttr("rowcolumnmapname#", "rows@next");
					b.SetAttr("rowcolumnmapalias#", pageTokenPath);
				}

				if (!StringUtil.IsNullOrEmpty(HasMorePosition))
				{
					switch (hasMorePaginationout)
					{
						case 3:
						{
							// The 7 equals the length of the "header:" prefix.
							b.SetAttr("pushresponseheader#", StringSlicer.P(HasMorePosition, 7));
							break;
						}

						case 1:
						{
							b.SetAttr("elementmappath#", HasMorePosition);
							b.SetAttr("elementmapname#", "hasmorepages");
							break;
						}

						default:
						{
							b.SetAttr("rowcolumnmapname#", "hasmorepages");
							b.SetAttr("rowcolumnmapalias#", HasMorePosition);
							break;
						}
					}
				}
			}
			else
			{
				b.SetAttr("elementmappath#", pageTokenPath);
				b.SetAttr("elementmapname#", "rows@next");
				if (!StringUtil.IsNullOrEmpty(HasMorePosition))
				{
					if (hasMorePaginationout == 3)
					{
						b.SetAttr("pushresponseheader#", StringSlicer.P(HasMorePosition, 7));
					}
					else
					{
						b.SetAttr("elementmappath#", HasMorePosition);
						b.SetAttr("elementmapname#", "hasmorepages");
					}
				}
			}
		}

		/// <summary>
		/// Maps the has-more flag the same way MapTokenOutput does, but without a token; c only
		/// matters for paths that are neither header: paths nor "/" or "$." paths.
		/// </summary>
		private void MapHasMoreOutput(RSBItem b, bool c)
		{
			if (!StringUtil.IsNullOrEmpty(HasMorePosition))
			{
				switch (hasMorePaginationout)
				{
					case 3:
					{
						b.SetAttr("pushresponseheader#", StringSlicer.P(HasMorePosition, 7));
						break;
					}

					case 1:
					{
						b.SetAttr("elementmappath#", HasMorePosition);
						b.SetAttr("elementmapname#", "hasmorepages");
						break;
					}

					default:
					{
						if (c == true)
						{
							b.SetAttr("rowcolumnmapname#", "hasmorepages");
							b.SetAttr("rowcolumnmapalias#", HasMorePosition);
						}
						else
						{
							b.SetAttr("elementmappath#", HasMorePosition);
							b.SetAttr("elementmapname#", "hasmorepages");
						}

						break;
					}
				}
			}
		}

		public void SetOutputMapping(RSBItem b, bool c)
		{
			// Token and URL modes need a path and throw without one; mode 0 maps nothing.
			switch (mode)
			{
				case 2:
				{
					if (StringUtil.IsNullOrEmpty(pageTokenPath))
					{
						throw new RSBException("PagingInfo", "The path to the paging token has not been set. This is set via pagetokenout for the rows@next attribute.");
					}

					MapTokenOutput(b, c);
					break;
				}

				case 1:
				{
					MapHasMoreOutput(b, c);
					break;
				}

				case 3:
				{
					MapHasMoreOutput(b, c);
					break;
				}

				case 4:
				{
					if (StringUtil.IsNullOrEmpty(pageTokenPath))
					{
						throw new RSBException("PagingInfo", "The path to the next page url has not been set. This is set via pageurlpath for the rows@next attribute.");
					}

					// A type-1 next-URL path is mapped like a token column; any other type, such
					// as a header: path, is pushed as a response header, and the has-more flag is
					// mapped on its own.
					if (dataFormatIn == 1)
					{
						MapTokenOutput(b, c);
					}
					else
					{
						b.SetAttr("pushresponseheader#", StringSlicer.P(pageTokenPath, 7));
						MapHasMoreOutput(b, c);
					}

					break;
				}
			}
		}

		private string ParseNextLink(string b)
		{
			string[] c;
			string j;
			string[] n;
			System.Text.RegularExpressions.Regex u;
			// Takes the first piece that the ww test matches against the rel="next" or rel='next'
			// marker, keeping the text up to the marker's IndexOf; if no piece is marked, the last
			// piece is used.
			if (StringUtil.IsNullOrEmpty(b))
			{
				return "";
			}

			c = StringUtil.wF(b, true, ',');
			b = "";
			foreach (string nthElement in c)
			{
				if (StringUtil.ww(nthElement, "; rel=\"next\"", false))
				{
					b = StringSlicer.F(nthElement, 0, nthElement.IndexOf("; rel=\"next\""));
					break;
				}

				if (StringUtil.ww(nthElement, "; rel='next'", false))
				{
					b = StringSlicer.F(nthElement, 0, nthElement.IndexOf("; rel='next'"));
					break;
				}

				b = nthElement;
			}

			if (StringUtil.IsNullOrEmpty(b))
			{
				return "";
			}

			j = "";
			string[] a = new string[2];
			a[0] = "((https?)://[-a-zA-Z0-9+&@#/%?=~_|!:,.;]*[-a-zA-Z0-9+&@#/%=~_|])";
			a[1] = "(/[-a-zA-Z0-9+&@#/%?=~_|!:,.;]*[-a-zA-Z0-9+&@#/%=~_|])";
			n = a;
			foreach (string nthElement in n)
			{
				u = new System.Text.RegularExpressions.Regex(nthElement);
				foreach (System.Text.RegularExpressions.Match v in u.Matches(b))
				{
					j = v.ToString();
				}

				if (!StringUtil.IsNullOrEmpty(j))
				{
					return j;
				}
			}

			return j;
		}

		/// <summary>
		/// In offset and page-number mode each call counts one, and once the count reaches pageSize
		/// rows@next is set for the following page; token mode throws.
		/// </summary>
		public void SetOutputOffset(RSBItem b)
		{
			string c;
			switch (mode)
			{
				case 2:
				{
					throw new RSBException("HttpadoPager", "SetOutputOffset is not used  with TOKEN type ");
				}

				case 1:
				{
					clientPositionCounter++;
					// With pageSize 100, position 0 and no LIMIT, rows@next is set from 0 + 100 =
					// 100 on the 100th call. With LIMIT 200, OFFSET 0 and position 100, 200 - 100
					// - 0 equals pageSize, so nothing is set.
					if (clientPositionCounter >= pageSize && (serverSizeLimit == 0 || serverSizeLimit > 0 && pageSize != serverSizeLimit - clientPosition - queryOffset))
					{
						b.SetAttr("rows@next", StringUtil.xg(clientPosition + pageSize));
					}

					break;
				}

				case 3:
				{
					if (pageSize > 0)
					{
						clientPositionCounter++;
						if (clientPositionCounter >= pageSize)
						{
							b.SetAttr("rows@next", StringUtil.xg(clientPosition + 1));
						}
					}
					else
					{
						// Without a page size the next page number is set on the first call that
						// finds rows@next empty, so page 3 gives 4.
						if (StringUtil.IsNullOrEmpty(b.GetAttr("rows@next")))
						{
							b.SetAttr("rows@next", StringUtil.xg(clientPosition + 1));
						}
					}

					break;
				}

				case 4:
				{
					// Only a next URL with a header: path is parsed here; the attribute named by
					// pageTokenPath holds the link text.
					if (!(this.dataFormatIn == 3))
					{
						throw new RSBException("HttpadoPager", "SetOutputOffset is not used  with URL type passed via body");
					}

					c = ParseNextLink(b.GetAttr(pageTokenPath));
					// An empty parse result leaves any existing rows@next unchanged.
					if (!StringUtil.IsNullOrEmpty(c))
					{
						b.SetAttr("rows@next", c);
					}

					break;
				}
			}
		}

		/// <summary>
		/// Resets the per-page state from the rows@next input; it must run before SetOutputOffset,
		/// whose counter restarts at 0 here.
		/// </summary>
		public void ReadInput(RSBContext b)
		{
			switch (mode)
			{
				case 2:
				{
					pageToken = b.GetInput("rows@next");
					break;
				}

				case 1:
				{
					// The query OFFSET is the fallback position; with step 1, no OFFSET and no
					// rows@next, position 0 becomes 1, while OFFSET 20 starts at 20.
					clientPosition = StringUtil.ParseInt(b.GetInput("rows@next"), queryOffset);
					if (clientPosition == 0 && pageParamInc > 0)
					{
						clientPosition = pageParamInc;
					}

					clientPositionCounter = 0;
					break;
				}

				case 3:
				{
					// The step doubles as the first page number when no rows@next was read.
					clientPosition = StringUtil.ParseInt(b.GetInput("rows@next"), pageParamInc);
					clientPositionCounter = 0;
					break;
				}

				case 4:
				{
					pageToken = b.GetInput("rows@next");
					break;
				}
			}
		}

		/// <summary>
		/// Location 0 adds a paramname#/paramvalue# pair and is skipped when the name is empty;
		/// location 1 edits the JSON body through HttpAdoHelpers; any other location throws.
		/// </summary>
		private void AddRequestParam(RSBItem b, string c, string f, int j, int n)
		{
			switch (j)
			{
				case 0:
				{
					if (!StringUtil.IsNullOrEmpty(c))
					{
						b.SetAttr("paramname#", c);
						b.SetAttr("paramvalue#", f);
					}

					break;
				}

				case 1:
				{
					HttpAdoHelpers.ModifyJsonBody(b, c, f, n);
					break;
				}

				default:
				{
					throw new RSBException("httpadopager", "Paging location of " + j + " not supported.");
				}
			}
		}

		/// <summary>
		/// The four lists are read in step by position o: query-string entries are added at once,
		/// while body entries are collected and written by a single ModifyJsonBodyLists call after
		/// the loop.
		/// </summary>
		private void AddRequestParams(RSBItem b, ArnPairList<string> c, ArnPairList<string> f, ArnPairList<int> j, ArnPairList<int> n)
		{
			int o = -1;
			bool u = false;
			ArnPairList<string> v = new ArnPairList<string>();
			ArnPairList<string> z = new ArnPairList<string>();
			ArnPairList<int> ae = new ArnPairList<int>();
			foreach (int ao in j)
			{
				o++;
				switch (ao)
				{
					case 0:
					{
						if (!StringUtil.IsNullOrEmpty(c.s(o)))
						{
							b.SetAttr("paramname#", c.s(o));
							b.SetAttr("paramvalue#", f.s(o));
						}

						break;
					}

					case 1:
					{
						u = true;
						v.Add(c.s(o));
						z.Add(f.s(o));
						ae.Add(n.s(o));
						break;
					}

					default:
					{
						throw new RSBException("httpadopager", "Paging location of " + ao + " not supported.");
					}
				}
			}

			if (u)
			{
				HttpAdoHelpers.ModifyJsonBodyLists(b, v, z, ae);
			}
		}

		public void ApplyRequestParams(RSBItem b)
		{
			ArnPairList<string> c;
			ArnPairList<string> f;
			ArnPairList<int> j;
			ArnPairList<int> n;
			string o;
			switch (mode)
			{
				case 0:
				{
					break;
				}

				case 2:
				{
					// With no token, as on the first page, nothing is added.
					if (!StringUtil.IsNullOrEmpty(pageToken))
					{
						AddRequestParam(b, pageParamOut, pageToken, this.dataFormatIn, JsonFieldOptions<JsonValue>.ajk);
					}

					break;
				}

				case 1:
				{
					// When a size parameter is named, the position and the size go through
					// AddRequestParams together so body fields are written in one call, for
					// example start=100 with limit=100.
					if (!StringUtil.IsNullOrEmpty(pageSizeOut))
					{
						c = new ArnPairList<string>();
						c.Add(pageParamOut);
						f = new ArnPairList<string>();
						f.Add(StringUtil.xg(clientPosition));
						j = new ArnPairList<int>();
						j.Add(this.dataFormatIn);
						n = new ArnPairList<int>();
						n.Add(JsonFieldOptions<JsonValue>.ajl);
						c.Add(pageSizeOut);
						f.Add(StringUtil.xg(pageSize));
						j.Add(pageSizeContainerType);
						n.Add(JsonFieldOptions<JsonValue>.ajl);
						this.AddRequestParams(b, c, f, j, n);
					}
					else
					{
						AddRequestParam(b, pageParamOut, StringUtil.xg(clientPosition), this.dataFormatIn, JsonFieldOptions<JsonValue>.ajl);
					}

					break;
				}

				case 3:
				{
					if (!StringUtil.IsNullOrEmpty(pageSizeOut))
					{
						c = new ArnPairList<string>();
						c.Add(pageParamOut);
						f = new ArnPairList<string>();
						f.Add(StringUtil.xg(clientPosition));
						j = new ArnPairList<int>();
						j.Add(this.dataFormatIn);
						n = new ArnPairList<int>();
						n.Add(JsonFieldOptions<JsonValue>.ajl);
						c.Add(pageSizeOut);
						f.Add(StringUtil.xg(pageSize));
						j.Add(pageSizeContainerType);
						n.Add(JsonFieldOptions<JsonValue>.ajl);
						this.AddRequestParams(b, c, f, j, n);
					}
					else
					{
						AddRequestParam(b, pageParamOut, StringUtil.xg(clientPosition), this.dataFormatIn, JsonFieldOptions<JsonValue>.ajl);
					}

					break;
				}

				case 4:
				{
					// A non-null token replaces the uri for this request.
					if (pageToken != null)
					{
						// baseUrl is set once, from baseuri or else from JG applied to the uri,
						// and is kept for the rest of this instance's life.
						if (baseUrl == null)
						{
							if (!StringUtil.IsNullOrEmpty(b.GetAttr("baseuri")))
							{
								baseUrl = b.GetAttr("baseuri");
							}
							else
							{
								o = b.GetAttr("uri");
								baseUrl = StringUtil.JG(o, true);
							}
						}

						// A next link that does not start with the base URL and passes neither z
						// check is combined with it through PP; any exception there becomes an
						// RSBException naming both values.
						if (!pageToken.StartsWith(baseUrl) && !StringUtil.z(pageToken, dw.dw445, true) && !StringUtil.z(pageToken, dw.dw853179, true))
						{
							try
							{
								pageToken = StringUtil.PP(baseUrl, pageToken);
							}
							catch (Exception)
							{
								throw new RSBException("httpadopager", "failed to combine the base URL of " + baseUrl + " with the next page URL " + pageToken);
							}
						}

						b.SetAttr("uri", pageToken);
						// On follow-up pages the size is sent again only for location types other
						// than 0 and 2.
						if (!(StringUtil.IsNullOrEmpty(pageSizeOut) || pageSizeContainerType == 0 || pageSizeContainerType == 2))
						{
							AddRequestParam(b, pageSizeOut, StringUtil.xg(pageSize), pageSizeContainerType, JsonFieldOptions<JsonValue>.ajl);
						}
					}
					else
					{
						// On the first URL-mode page the size is sent only when both a size and
						// its parameter name are configured.
						if (pageSize > 0)
						{
							if (!StringUtil.IsNullOrEmpty(pageSizeOut))
							{
								AddRequestParam(b, pageSizeOut, StringUtil.xg(pageSize), pageSizeContainerType, JsonFieldOptions<JsonValue>.ajl);
							}
						}
					}

					break;
				}
			}
		}

		/// <summary>
		/// Page size from pagesize, possibly capped at the LIMIT; 0 when not configured.
		/// </summary>
		int pageSize = 0;
	}

	internal class PushPageTokenOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext a)
		{
			// A non-empty pagetoken input is required; it goes to xZ of the IPageProvider stored
			// under "PAGEPROVIDER", and a missing provider leads to a NullReferenceException.
			string b = a.GetInput("pagetoken");
			if (StringUtil.IsNullOrEmpty(b))
			{
				throw new AzureConfigException("PageToken input is required when calling PushPageToken");
			}

			IPageProvider c = (IPageProvider) a.GetObject("PAGEPROVIDER");
			c.xZ(b);
		}
	}

	internal class SleepOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext a)
		{
			// A missing or non-numeric Timeout parses as -1 and is rejected with 0. The value is
			// multiplied by 1000 before it is passed, and values above 2147483 wrap in the default
			// unchecked context.
			int b = StringUtil.ParseInt(a.GetInput("Timeout"), -1);
			if (b <= 0)
			{
				throw new AzureConfigException("Sleep requires an integer timeout above zero");
			}

			StringUtil.l(this, b * 1000);
		}
	}

	internal class ConnectionSettingsCopier
	{
		/// <summary>
		/// Fills format and xpath from the connection only when the item leaves them empty and the
		/// connection has a value, so values already on the item always win.
		/// </summary>
		public static void CopyConnectionAttributes(RSBContext a, RSBItem b)
		{
			// The context must hold an IDataConnection under "connection"; otherwise the cast or
			// the property call throws.
			IDataConnection c = (IDataConnection) a.GetObject("connection");
			bool d = !StringUtil.IsNullOrEmpty(b.GetAttr("format")) || StringUtil.IsNullOrEmpty(c.GetConnectionProperty("format"));
			if (!d)
			{
				b.SetAttr("format", c.GetConnectionProperty("format"));
			}

			d = !StringUtil.IsNullOrEmpty(b.GetAttr("xpath")) || StringUtil.IsNullOrEmpty(c.GetConnectionProperty("xpath"));
			if (!d)
			{
				b.SetAttr("xpath", c.GetConnectionProperty("xpath"));
			}
		}
	}

	internal class ProviderOperationBase
	{
		/// <summary>
		/// Must run before any other use of RequestItem or Context; wK runs first, so the two
		/// connection steps after it see whatever it put on the new item.
		/// </summary>
		protected internal void Initialize(RSBContext a)
		{
			Context = a;
			this.RequestItem = a.CreateItem();
			StringUtil.wK(a.GetInputItem(), this.RequestItem, false);
			ConnectionSettingsCopier.CopyConnectionAttributes(a, this.RequestItem);
			ConnectionAttributeMapper.ApplyConnectionProperties(a, this.RequestItem);
		}

		/// <summary>
		/// Names are matched exactly and case-sensitively; an unknown name throws RSBException and
		/// a null name throws NullReferenceException.
		/// </summary>
		public RSBOperation ResolveOperation(string a)
		{
			RSBOperation b = null;
			if (a.Equals("xmlproviderCreateSchema"))
			{
				b = new XmlSchemaCreator();
			}
			else
			{
				if (a.Equals("jsonproviderCreateSchema"))
				{
					b = new JsonCreateSchemaOperation();
				}
				else
				{
					if (a.Equals("jsonproviderTestConnection"))
					{
						b = new TestConnectionCommand();
					}
					else
					{
						if (a.Equals("xmlproviderTestConnection"))
						{
							b = new TestConnectionOperation();
						}
						else
						{
							if (a.Equals("jsonproviderDisconnect"))
							{
								b = new JsonDisconnectOperation();
							}
							else
							{
								if (a.Equals("xmlproviderDisconnect"))
								{
									b = new XmlTableSchemaOperation();
								}
								else
								{
									if (a.Equals("jsonproviderSysTables"))
									{
										b = new JsonTablesCommand();
									}
									else
									{
										if (a.Equals("xmlproviderSysTables"))
										{
											b = new XmlSchemaDiscoveryOperation();
										}
										else
										{
											if (a.Equals("jsonproviderSysTableColumns"))
											{
												b = new JsonSysTableOperation();
											}
											else
											{
												if (a.Equals("xmlproviderSysTableColumns"))
												{
													b = new XmlColumnsOperation();
												}
												else
												{
													if (a.Equals("jsonproviderGet"))
													{
														b = new JsonGetOperation();
													}
													else
													{
														if (a.Equals("xmlproviderGet"))
														{
															b = new XmlSelectOperation();
														}
														else if (a.Equals("csvproviderGet"))
														{
															b = new TextQueryOperation();
														}
														else if (a.Equals("csvproviderSysTables"))
														{
															b = new CsvTablesOperation();
														}
														else if (a.Equals("csvproviderSysTableColumns"))
														{
															b = new CsvColumnsOperation();
														}
														else
														{
															throw new RSBException("ProviderREST", "Unable to resolve an operation for {0}.", a);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return b;
		}

		protected internal RSBItem RequestItem = null;

		protected internal RSBContext Context = null;

		internal string ProviderName = "";
	}

	internal class CreateSchemaOperation : ProviderOperationBase, RSBOperation
	{
		public void Exec(RSBContext a)
		{
			// Only the exact string "JSON" picks the JSON writer, which also copies xpath into
			// jsonpath; "CSV" is rejected, and any other value, including "json", goes to the XML
			// writer.
			Initialize(a);
			string b = "";
			string c = this.RequestItem.GetAttr("format");
			string d = this.RequestItem.GetAttr("xpath");
			if (StringUtil.IsNullOrEmpty(c))
			{
				throw new RSBException("CreateSchema", "The Format parameter must be set to either XML or JSON.");
			}

			if (c.Equals("JSON"))
			{
				this.RequestItem.SetAttr("jsonpath", d);
				b = "jsonproviderCreateSchema";
			}
			else if (c.Equals("CSV"))
			{
				// The CSV reading has no schema writer: only the XML and JSON ones are named.
				throw new RSBException("CreateSchema", "The Format parameter must be set to either XML or JSON.");
			}
			else
			{
				b = "xmlproviderCreateSchema";
			}

			Context.Call(this.ResolveOperation(b), this.RequestItem);
		}

		public string Info()
		{
			return "";
		}
	}

	internal class DisconnectOperation : ProviderOperationBase, RSBOperation
	{
		/// <summary>
		/// Calls the JSON disconnect handler and then the XML one with the same request item; an
		/// exception from the first skips the second.
		/// </summary>
		public void Exec(RSBContext a)
		{
			Initialize(a);
			Context.Call(this.ResolveOperation("jsonproviderDisconnect"), this.RequestItem);
			Context.Call(this.ResolveOperation("xmlproviderDisconnect"), this.RequestItem);
		}

		public string Info()
		{
			return "";
		}
	}

	internal class GetOperation : ProviderOperationBase, RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext a)
		{
			Initialize(a);
			// Slice columns are written onto the item before the pager is built from it.
			this.ApplySliceColumns();
			// The paging settings (pageoffsetparam, pagenumberparam, pagetokenpath, pageurlpath) add
			// the page's request parameters to the item; the readers mark the last row of a full
			// page with rows@next through the same pager.
			HttpAdoPager pager = new HttpAdoPager(this.RequestItem, Context);
			pager.ApplyPaging(this.RequestItem, Context);
			// Stored before Context.Call below, so the pager already holds the page state set by
			// ApplyPaging when the handler runs.
			Context.SetObject("httpadopager", pager);
			string b = "";
			string c = this.RequestItem.GetAttr("format");
			string d = this.RequestItem.GetAttr("xpath");
			// The dispatch matches CreateSchema except that "CSV" selects the CSV reader; an empty
			// format throws.
			if (!StringUtil.IsNullOrEmpty(c))
			{
				if (c.Equals("JSON"))
				{
					this.RequestItem.SetAttr("jsonpath", d);
					b = "jsonproviderGet";
				}
				else if (c.Equals("CSV"))
				{
					b = "csvproviderGet";
				}
				else
				{
					b = "xmlproviderGet";
				}

				Context.Call(this.ResolveOperation(b), this.RequestItem);
			}
			else
			{
				throw new RSBException("Get", "The Format parameter must be set to either XML or JSON.");
			}
		}

		/// <summary>
		/// For a query with WHERE criteria on a named table, each configured slicer column gets a
		/// value from Lx. That value is set as an attribute and also appended as a
		/// reflectedelementname/value pair; any exception silently skips the remaining columns.
		/// </summary>
		private void ApplySliceColumns()
		{
			SqlParser a = (SqlParser) Context.GetObject("query");
			if (a.GetSelect() != null && a.GetSelect().GetCriteria() != null)
			{
				string b = a.GetSelect().GetTableName();
				if (!StringUtil.IsNullOrEmpty(b))
				{
					SqlConditionNode c = a.GetSelect().GetCriteria();
					try
					{
						IDataConnection d = (IDataConnection) Context.GetObject("connection");
						TableInfo[] f = d.GetTables(null, null, b);
						if (f.Length == 0)
						{
							return;
						}

						string g = f[0].GetExtraInfo("queryslicercolumn");
						if (StringUtil.IsNullOrEmpty(g))
						{
							return;
						}

						string[] j = StringUtil.Split(g, ",");
						// New pairs start at the current count so existing entries are kept: with
						// 2 present, the first slicer column goes to index 2.
						int l = this.RequestItem.GetAttrCount("reflectedelementname");
						foreach (string m in j)
						{
							string n = TableLookup.Lx(c, m);
							this.RequestItem.SetAttr(m, n);
							this.RequestItem.SetAttr("reflectedelementname", m, l);
							this.RequestItem.SetAttr("reflectedelementvalue", n, l);
							l++;
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}
	}

	internal class SliceColumnLoader : SchemaLoaderBase
	{
		/// <summary>
		/// Visits every table; for each one with a queryslicercolumn list, it passes the lowercased
		/// table name and the comma-split list to w.Wu, and any exception ends the scan quietly.
		/// </summary>
		public override void LoadSliceColumns()
		{
			try
			{
				TableInfo[] a = H.GetTables(null, null, null);
				foreach (TableInfo d in a)
				{
					string e = d.GetExtraInfo("queryslicercolumn");
					if (!StringUtil.IsNullOrEmpty(e))
					{
						string[] f = StringUtil.Split(e, ",");
						w.Wu(d.GetTableName().ToLower(), f);
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}

	internal class SysTableColumnsOperation : ProviderOperationBase, RSBOperation
	{
		public string Info()
		{
			return "";
		}

		/// <summary>
		/// Same format dispatch as GetOperation, aimed at the column-listing handlers.
		/// </summary>
		public void Exec(RSBContext a)
		{
			Initialize(a);
			string b = "";
			string c = this.RequestItem.GetAttr("format");
			string d = this.RequestItem.GetAttr("xpath");
			if (!StringUtil.IsNullOrEmpty(c))
			{
				if (c.Equals("JSON"))
				{
					this.RequestItem.SetAttr("jsonpath", d);
					b = "jsonproviderSysTableColumns";
				}
				else if (c.Equals("CSV"))
				{
					b = "csvproviderSysTableColumns";
				}
				else
				{
					b = "xmlproviderSysTableColumns";
				}

				Context.Call(this.ResolveOperation(b), this.RequestItem);
			}
			else
			{
				throw new RSBException("SysTableColumns", "The Format parameter must be set to either XML or JSON.");
			}
		}
	}

	internal class SysTablesOperation : ProviderOperationBase, RSBOperation
	{
		public string Info()
		{
			return "";
		}

		/// <summary>
		/// Same format dispatch, aimed at the table-listing handlers.
		/// </summary>
		public void Exec(RSBContext a)
		{
			Initialize(a);
			string b = "";
			string c = this.RequestItem.GetAttr("format");
			string d = this.RequestItem.GetAttr("xpath");
			if (!StringUtil.IsNullOrEmpty(c))
			{
				if (c.Equals("JSON"))
				{
					this.RequestItem.SetAttr("jsonpath", d);
					b = "jsonproviderSysTables";
				}
				else if (c.Equals("CSV"))
				{
					b = "csvproviderSysTables";
				}
				else
				{
					b = "xmlproviderSysTables";
				}

				Context.Call(this.ResolveOperation(b), this.RequestItem);
			}
			else
			{
				throw new RSBException("SysTableColumns", "The Format parameter must be set to either XML or JSON.");
			}
		}
	}

	internal class TestConnectionOperation2 : ProviderOperationBase, RSBOperation
	{
		public string Info()
		{
			return "";
		}

		/// <summary>
		/// Same format dispatch, aimed at the connection-test handlers; "CSV" resolves to
		/// csvproviderSysTableColumns.
		/// </summary>
		public void Exec(RSBContext a)
		{
			Initialize(a);
			string b = "";
			string c = this.RequestItem.GetAttr("format");
			string d = this.RequestItem.GetAttr("xpath");
			if (!StringUtil.IsNullOrEmpty(c))
			{
				if (c.Equals("JSON"))
				{
					this.RequestItem.SetAttr("jsonpath", d);
					b = "jsonproviderTestConnection";
				}
				else if (c.Equals("CSV"))
				{
					b = "csvproviderSysTableColumns";
				}
				else
				{
					b = "xmlproviderTestConnection";
				}

				Context.Call(this.ResolveOperation(b), this.RequestItem);
			}
			else
			{
				throw new RSBException("TestConnection", "The Format parameter must be set to either XML or JSON.");
			}
		}
	}
}
