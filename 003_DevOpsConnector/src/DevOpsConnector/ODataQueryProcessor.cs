/*
 * Turns a parsed SQL SELECT on an OData-style table into request settings on dcn, runs a
 * SearchHandler request with this object as the row sink, and writes continuation markers so later
 * calls can resume. ProcessQuery has two paths. Tables flagged "other:executeAsSP" run an EXECUTE
 * statement whose arguments come from the WHERE criteria. Every other table goes through URL and
 * paging setup: an id URL, a navigation or parent-filter URL, or a search URL, plus $top, $skip,
 * $select, $filter, $apply, $orderby and $count. Rows come back through Dispatch, which holds each
 * row one step so ProcessRow can pass the last row with flush set once the request ends.
 * Continuation tokens take three shapes, "rabbithole=" chains of '|'-separated URLs,
 * "cdataoffset=N" offsets and "count|url" pairs, and they round-trip through "rows@next"; the
 * fields carry this state for a single query.
 */
using EvdeFen.Sql;
using System;

namespace DevOpsConnector
{
	/// <summary>
	/// Receives result rows through Dispatch, as the IResultSink handed to context.pK in
	/// ProcessQuery and to dcm.pK in FollowNavigationPages.
	/// </summary>
	internal class ODataQueryProcessor : RequestHandlerBase, IOperation, IResultSink
	{
        /// <summary>
        /// Rows handed to ProcessRow so far. It starts at 0, or at the count in front of a
        /// "count|url" continuation token, and it prefixes each marker that WritePageMarker writes.
        /// </summary>
        private int rowCount;
        /// <summary>
        /// SQL LIMIT used as the row cap when $top applies. At 0 the "limit &gt; 0" tests in
        /// WritePageMarker never match, so markers are written without a cap.
        /// </summary>
        private int rowLimit;
        /// <summary>
        /// Next value for a "cdataoffset=" marker. It starts at CurrentSkip + 1 and is
        /// post-incremented at each use, so consecutive markers get increasing numbers.
        /// </summary>
        private int nextOffset;
        protected internal ODataFeedOptions Options = null;
        protected internal string SearchBaseUrl = "";
        protected internal string DefaultUrlType = "";
        protected internal string TableHref = "";
        protected internal string EntitySetName = "";
        protected internal string ParentType = "";
        protected internal bool IncludeOrderBy = true;
        protected internal bool UseTop = true;
        protected internal bool UseSkip = true;
        protected internal bool UseFilter = true;
        protected internal bool IsNavigationEnabled = true;
        /// <summary>
        /// Upper bound for the $top value when it is positive. Example: rowLimit 500 with
        /// MaxTopLimit 100 sends top 100; with MaxTopLimit 0 it sends top 500.
        /// </summary>
        protected internal int MaxTopLimit = 0;
        protected internal bool UseServerPaging = false;
        protected internal bool UseClientPaging = false;
        protected internal bool HasSearchCriteria = false;
        /// <summary>
        /// Column name to value pairs taken from the WHERE criteria for reflectvalue columns and
        /// parent key columns, passed to B with every row.
        /// </summary>
        protected internal CacheDictionary<string, string> KeyValueOverrides = new CacheDictionary<string, string>();
        /// <summary>
        /// Lower-cased names of the date/time columns that CollectDateTimeColumns finds, passed to
        /// B with every row.
        /// </summary>
        protected internal ItemList<string> DateTimeColumnNames = new ItemList<string>();
        protected internal string NavigationPath = "";
        /// <summary>
        /// Row held back by Dispatch until the next row arrives or the request ends. This one-row
        /// lag is what lets the final row reach ProcessRow with flush = true.
        /// </summary>
        private DataRow2 pendingRow = null;
        protected internal bool SupportsLike = true;
        protected internal bool SupportsFormulas = false;
        /// <summary>
        /// Client-side offset. -1 means none, so "skip" falls back to the SQL OFFSET; 0 or more is
        /// sent as "skip" when UseSkip is on.
        /// </summary>
        protected internal int CurrentSkip = -1;
        /// <summary>
        /// True until ProcessRow has handled its first row. The count copy, the column pass and the
        /// "meta:keeppaging" check only happen while it is true.
        /// </summary>
        private bool isFirstRow = true;
        private bool isPagedReader = false;
        /// <summary>
        /// Set when the first row carries "meta:keeppaging". ProcessQuery then writes a
        /// continuation from nextPageUrl even if no rows followed.
        /// </summary>
        private bool keepPaging = false;
        /// <summary>
        /// Continuation for the next page: an absolute URL, a "rabbithole=" chain, or the literal
        /// "cdataoffset" that ProcessQuery expands.
        /// </summary>
        private string nextPageUrl = "";
        /// <summary>
        /// Last next-page URL seen, so the same URL reported by consecutive rows is added to
        /// pageUrls only once.
        /// </summary>
        private string lastPageUrl = "";
        /// <summary>
        /// Marker handed to B with each row and written at the end for paged readers. It is the
        /// current next-page URL, or a "cdataoffset=" value under client paging.
        /// </summary>
        private string pageMarker = "";
        /// <summary>
        /// Rest of a "rabbithole=" chain left after SetDirectUrl takes its first URL.
        /// FollowNavigationPages and ProcessRow fall back to it when a page reports no next page of
        /// its own.
        /// </summary>
        private string pendingNavigationUrl = "";
        /// <summary>
        /// Result of L for the query's columns, computed just before the request runs and passed to
        /// B with every row.
        /// </summary>
        private CacheDictionary<string, string> columnMappings = new CacheDictionary<string, string>();
        private EvdeFen.Sql.SqlParser parser = null;
        /// <summary>
        /// Distinct next-page URLs collected by ProcessRow. After the request, each one goes to
        /// WritePageMarker.
        /// </summary>
        private ItemList<string> pageUrls = new ItemList<string>();

        public string GetNamespacePrefix()
		{
			return "";
		}

        public void ExecuteQuery4(IRequestContext context)
        {
            base.L(context);
            ProcessQuery(context);
        }

        /// <summary>
        /// Works in three stages: build the request settings on dcn, run SearchHandler with this
        /// sink, then emit continuation markers. Each early return leaves the request unsent.
        /// </summary>
        public void ProcessQuery(IRequestContext context)
        {
            // Kept in a field because ProcessRow needs the statement's column list when it handles
            // the first row.
            parser = (EvdeFen.Sql.SqlParser)context.Di("query");
            EvdeFen.Sql.SqlQueryStatement select = parser.GetSelect();
            string tableName = select.GetTableName();
            EvdeFen.Sql.TableInfo table = q(dcr, context, dcn, select.GetTable().GetSchema(), tableName, true);
            EvdeFen.Sql.ColumnInfo[] columns = ColumnLister.O(context, select.GetTable().GetCatalog(), select.GetTable().GetSchema(), tableName);
            // Tables flagged as stored procedures skip all OData URL and paging setup.
            if (StringUtil.yc(table.GetExtraInfo("other:executeAsSP"), false))
            {
                ExecuteAsStoredProcedure(select, tableName, columns);
            }
            else
            {
                // A derived class may assign Options before this runs; a new instance is only made
                // when none exists.
                if (Options == null)
                {
                    Options = new ODataFeedOptions();
                }
                if (!StringUtil.QL(dcn.Dz("FeedURL")))
                {
                    dco = dcn.Dz("FeedURL");
                }
                if (StringUtil.QL(dco))
                {
                    dco = dcn.Dz("url");
                }
                bool supportsExpand = StringUtil.yc(dcr.GetConnectionProperty("SupportsExpand"), true);
                SupportsFormulas = dcr.Vf("SupportsFormulas", SupportsFormulas);
                SupportsLike = dcr.Vf("SupportsLike", SupportsLike);
                Options.E(dcr.Vf("UseGMT", false));
                // Works as a logical OR: "convertdatetimetogmt" is used when it reads true, and
                // "ConvertToGMT" is consulted otherwise.
                Options.y(dcr.Vf("convertdatetimetogmt", false) ? dcr.Vf("convertdatetimetogmt", false) : dcr.Vf("ConvertToGMT", false));
                Options.M(q());
                Options.w(R());
                Options.F(n());
                Options.q(base.r);
                Options.Tr(SupportsFormulas);
                Options.TA(SupportsLike);
                Options.Tk(dcx);
                Options.TO(dcr.Vf("SupportsGetOnPKFilter", true));
                // Client paging that is already switched on stays on; otherwise the virtual
                // UseClientSidePaging decides.
                if (!UseClientPaging)
                {
                    UseClientPaging = UseClientSidePaging();
                }
                bool isNavigation = false;
                string entitySet = null;
                // The entity set name comes from the EntitySetName override when one is given,
                // otherwise from the table name.
                if (StringUtil.QL(EntitySetName))
                {
                    dcn.KU("entityset", entitySet = table.GetTableName());
                }
                else
                {
                    dcn.KU("entityset", entitySet = EntitySetName);
                }
                // Navigation tables, set or single, clear N. This stops the id lookup further down
                // and keeps the "useidurl" flag at false.
                if (StringUtil.yr(table.GetExtraInfo("other:TableKind"), "navigation_set") || StringUtil.yr(table.GetExtraInfo("other:TableKind"), "navigation_single"))
                {
                    isNavigation = true;
                    N = false;
                }
                Options.Tn(table.GetExtraInfo("other:TableKind"));
                Options.b(dcr.GetConnectionProperty("CollectionFilterMode"));
                Options.n(ColumnLister.X(context, select.GetTable().GetCatalog(), d(dcr, dcn, select.GetTable()), tableName));
                Options.k("" + M());
                Options.O(UrlHelper.R(dcr, dco));
                Options.G(UrlHelper.L(dcr, dco));
                dcn.KU("useidurl", "" + N);
                string kind = "Collection";
                bool parentIsSingle = false;
                // For non-navigation tables, any kind other than EntitySet, Collection, Singleton
                // or Entity is treated as Singleton, which later blocks paging.
                if (!isNavigation)
                {
                    kind = table.GetExtraInfo("other:TableKind");
                    if (StringUtil.QL(kind))
                    {
                        kind = "EntitySet";
                    }
                    if (!"EntitySet".Equals(kind) && !"Collection".Equals(kind) && !"Singleton".Equals(kind) && !"Entity".Equals(kind))
                    {
                        kind = "Singleton";
                    }
                    dcn.KU("parentType", kind);
                }
                bool hasUrl = false;
                bool hasParentFilter = false;
                dcn.KU("urltype", "search");
                string idUrl = "";
                if (N)
                {
                    idUrl = ColumnLister.Qh(parser.GetStatement().GetCriteria(), "id");
                }
                // An id URL fetches one addressed resource, so client paging, $orderby, $top and
                // $skip are all switched off.
                if (!StringUtil.QL(idUrl))
                {
                    dcn.KU("url", idUrl);
                    dcn.KU("urltype", "id");
                    hasUrl = true;
                    UseClientPaging = false;
                    IncludeOrderBy = false;
                    UseTop = false;
                    UseSkip = false;
                }
                else
                {
                    // Navigation tables record their kind on Options and derive navigationType and
                    // parentType. They then try to address the parent through key values in the
                    // criteria.
                    if (isNavigation)
                    {
                        Options.v(true);
                        Options.TD(table.GetExtraInfo("other:TableKind"));
                        kind = "navigation_set".Equals(table.GetExtraInfo("other:TableKind")) ? "Collection" : "Entity";
                        dcn.KU("navigationType", kind);
                        parentIsSingle = StringUtil.yc(table.GetExtraInfo("other:ParentIsSingle"), false);
                        if (!parentIsSingle)
                        {
                            dcn.KU("parentType", "EntitySet");
                        }
                        else
                        {
                            dcn.KU("parentType", kind.Equals("Collection") ? "EntitySet" : "Singleton");
                        }
                        hasUrl = hasParentFilter = ApplyParentFilter(context, dcn, table, columns, select);
                        // Without a parent filter on a collection parent, the last href segment
                        // goes to Options.TT. Each parent-id column is also registered under a
                        // "parentid:" key named after its internal column name.
                        if (!hasParentFilter && !parentIsSingle)
                        {
                            string href = table.GetExtraInfo("other:TableHref");
                            Options.TT(StringHelper.w(href, href.LastIndexOf('/') + 1));
                            AddParentIdColumns(columns, dcn);
                        }
                    }
                }
                bool singleEntity = kind.Equals("Entity") || kind.Equals("Singleton");
                // Paging is allowed except in three cases: a single-entity kind with neither
                // navigation nor a parent filter; a navigation table whose parent is single and
                // which has no parent filter; or a parent filter on a single-entity kind.
                bool pagingAllowed = (hasParentFilter || isNavigation || !singleEntity)
                    && (hasParentFilter || !isNavigation || !StringUtil.yc(table.GetExtraInfo("other:ParentIsSingle"), false))
                    && (!hasParentFilter || !singleEntity);
                if (!pagingAllowed)
                {
                    IncludeOrderBy = false;
                    UseTop = false;
                    UseSkip = false;
                    UseClientPaging = false;
                }
                Options.T(select);
                AddCollectionColumns(dcn, columns, isNavigation);
                string searchUrl = Options.pQ(dco, entitySet, table.GetExtraInfo("other:TableHref"));
                string countMode = Options.T();
                // A count-only query returns no rows, so $select (base.p), ordering, skip, top and
                // client paging are turned off and the search URL is dropped.
                if (StringUtil.yr(countMode, "CountOnly"))
                {
                    base.p = false;
                    IncludeOrderBy = false;
                    UseSkip = false;
                    UseTop = false;
                    UseClientPaging = false;
                    if (!StringUtil.QL(searchUrl))
                    {
                        searchUrl = "";
                    }
                }
                IPageReader pageReader = (IPageReader)context.Di("pageprovider");
                rowCount = 0;
                // The SQL LIMIT is a row cap only when $top may be used, Options.h() holds and the
                // table is not a navigation table; -1 from GetLimit means no LIMIT and gives 0.
                rowLimit = UseTop && Options.h() && !isNavigation && select.GetLimit() > -1 ? select.GetLimit() : 0;
                int pageSize = -1;
                string apply = Options.n();
                // Decides whether the URL built by Options.pQ replaces the filter. This needs no
                // $apply, filtering allowed, a URL from pQ, no SearchBaseUrl preset and urltype
                // still "search".
                bool useSearchUrl = StringUtil.QL(apply) && UseFilter && !StringUtil.QL(searchUrl) && StringUtil.QL(SearchBaseUrl) && "search".Equals(dcn.Dz("urltype"));
                if (UseClientPaging && !useSearchUrl)
                {
                    pageSize = dcr.Vm("PageSize", 1000);
                    CurrentSkip = 0;
                    // A paged reader is driven in two calls. The first only configures page size
                    // and caching, writes one row and returns; the else branch handles later calls
                    // that already carry "rows@next".
                    if (pageReader is PagedDataReader)
                    {
                        isPagedReader = true;
                        if (StringUtil.QL(context.DD("rows@next")))
                        {
                            int limit = UseTop && Options.h() && !isNavigation && select.GetLimit() > -1 ? select.GetLimit() : 0;
                            // Page size shrinks to the query limit when that is smaller. Example:
                            // LIMIT 50 with PageSize 1000 gives pages of 50.
                            if (limit > 0 && limit < pageSize)
                            {
                                pageSize = limit;
                            }
                            ((PagedDataReader)pageReader).SetUseCache(false);
                            ((PagedDataReader)pageReader).SetPageSize(pageSize);
                            ((PagedDataReader)pageReader).WriteRow("foo");
                            return;
                        }
                        else
                        {
                            int[] pageInfo = new int[1];
                            // ParsePageKey returns the skip and fills pageInfo[0] with the page
                            // size.
                            CurrentSkip = PagedDataReader.ParsePageKey(context.DD("rows@next"), pageInfo);
                            pageSize = pageInfo[0];
                            int limit = UseTop && Options.h() && !isNavigation && select.GetLimit() > -1 ? select.GetLimit() : 0;
                            // When the page size equals the query limit, the first page already
                            // returned every row asked for. A page at a positive skip would go
                            // past the limit, so nothing is sent.
                            if (CurrentSkip > 0 && limit > 0 && limit == pageSize)
                            {
                                return;
                            }
                        }
                    }
                }
                // Other readers get the continuation token back as text, either "count|url" or
                // "cdataoffset=N" (which may also carry a count) or a "rabbithole=" chain.
                if (!StringUtil.QL(context.DD("rows@next")) && !(pageReader is PagedDataReader))
                {
                    string nextRows = context.DD("rows@next");
                    rowCount = 0;
                    if (rowLimit > 0)
                    {
                        // base.H is raised for a continuation when a row limit applies, as it is
                        // when $top is sent.
                        base.H = true;
                    }
                    // The number before '|' is the row count from the earlier pages. Example:
                    // "120|next-url" resumes with rowCount 120 and the URL after the bar.
                    if (!nextRows.StartsWith("rabbithole=") && !nextRows.StartsWith("cdataoffset=") && nextRows.IndexOf("|") > -1)
                    {
                        rowCount = StringUtil.TD(StringHelper.u(nextRows, 0, nextRows.IndexOf("|")));
                        nextRows = StringHelper.w(nextRows, nextRows.IndexOf("|") + 1);
                    }
                    if (nextRows.IndexOf("cdataoffset=") > -1)
                    {
                        // Offset 12 is the length of "cdataoffset=", so the digits after it become
                        // the new skip.
                        CurrentSkip = StringUtil.P(StringHelper.w(nextRows, 12), 0);
                    }
                    else
                    {
                        // Any other token is a URL or chain, which becomes a direct URL and counts
                        // as an explicit URL for the href logic below.
                        SetDirectUrl(nextRows);
                        hasUrl = true;
                    }
                }
                // With no client paging, CurrentSkip is -1 and offsets start at 0; with skip 1000
                // they start at 1001.
                nextOffset = CurrentSkip + 1;
                ItemList<EvdeFen.Sql.ColumnInfo> keyColumns = new ItemList<EvdeFen.Sql.ColumnInfo>();
                // Unless N is set, the key columns are listed by name and by type, comma-separated
                // and in column order, and also collected for BuildSelectList.
                if (!N)
                {
                    SqlTextBuilder keyNames = new SqlTextBuilder();
                    SqlTextBuilder keyTypes = new SqlTextBuilder();
                    EvdeFen.Sql.ColumnInfo[] allColumns = columns;
                    int index = 0;
                    while (index < allColumns.Length)
                    {
                        EvdeFen.Sql.ColumnInfo column = allColumns[index];
                        string columnName = v(column);
                        // "EvdeFen.Id" is left out of the key list even when it is marked as a
                        // key.
                        if (column.GetIsKey() && !columnName.Equals("EvdeFen.Id"))
                        {
                            if (keyNames.L() > 0)
                            {
                                keyNames.Uj(",");
                                keyTypes.Uj(",");
                            }
                            keyNames.Uj(columnName);
                            keyTypes.Uj(E(column.GetDataType()));
                            keyColumns.Add(column);
                        }
                        index++;
                    }
                    dcn.KU("useidurl", "false");
                    dcn.KU("keynames", keyNames.ToString());
                    dcn.KU("keytypes", keyTypes.ToString());
                }
                bool hasExpand = false;
                // The query options are only built when no direct URL was chosen, because a direct
                // continuation URL already carries its own options.
                if (StringUtil.QL(dcn.Dz("directurl")))
                {
                    string selectList = Options.y();
                    if (rowLimit > 0)
                    {
                        if (UseTop)
                        {
                            dcn.KU("top", "" + (rowLimit > MaxTopLimit && MaxTopLimit > 0 ? MaxTopLimit : rowLimit));
                            base.H = true;
                        }
                    }
                    // Client-side page size overrides any row-limit top, so every request fetches
                    // one full page.
                    if (pageSize > -1 && UseTop)
                    {
                        dcn.KU("top", "" + pageSize);
                    }
                    // The client offset takes precedence; otherwise the SQL OFFSET is used, or an
                    // empty value when the query has none.
                    if (CurrentSkip > -1 && UseSkip)
                    {
                        dcn.KU("skip", "" + CurrentSkip);
                    }
                    else
                    {
                        if (UseSkip)
                        {
                            dcn.KU("skip", select.GetOffset() > -1 ? select.GetOffset().ToString() : "");
                        }
                    }
                    selectList = BuildSelectList(selectList, keyColumns, isNavigation, hasParentFilter);
                    // With $apply present, the result shape is given by the aggregation, so
                    // $select and $filter are left out; the expand flag is also set for the column
                    // mapping.
                    if (!StringUtil.QL(apply))
                    {
                        base.p = false;
                        UseFilter = false;
                        hasExpand = true;
                    }
                    // The search URL already holds the filter. Client paging is dropped here,
                    // together with any top and skip already set for it, so the URL runs
                    // unchanged.
                    if (useSearchUrl)
                    {
                        dcn.KU("urltype", "id");
                        dcn.KU("url", searchUrl);
                        UseFilter = false;
                        if (UseClientPaging)
                        {
                            dcn.Ux("top");
                            dcn.Ux("skip");
                            UseClientPaging = false;
                        }
                    }
                    dcn.KU("select", base.p ? selectList : "");
                    dcn.KU("filter", UseFilter ? Options.M() : "");
                    dcn.KU("apply", apply);
                    // Ordering is sent when it is allowed or when $apply is present, because
                    // aggregated results still need their ordering.
                    dcn.KU("orderby", IncludeOrderBy || !StringUtil.QL(apply) ? Options.E() : "");
                    if (countMode.Equals("CountOnly"))
                    {
                        UseClientPaging = false;
                    }
                    dcn.KU("count", countMode);
                }
                // A TableHref preset by a derived class wins when no explicit URL was chosen,
                // together with SearchBaseUrl and DefaultUrlType.
                if (!hasUrl && !StringUtil.QL(TableHref))
                {
                    dcn.KU("tablehref", TableHref);
                    dcn.KU("url", SearchBaseUrl);
                    dcn.KU("urltype", DefaultUrlType);
                }
                else
                {
                    string href = table.GetExtraInfo("other:TableHref");
                    // For navigation tables the href is cut at its last '/'. Its final segment
                    // becomes NavigationPath when the expand is used, or whenever $apply is
                    // present.
                    if (isNavigation)
                    {
                        if (StringUtil.QL(dcn.Dz("apply")))
                        {
                            if (StringUtil.yr(table.GetExtraInfo("other:TableKind"), "navigation_set"))
                            {
                                dcn.KU("kind", "EntitySet");
                            }
                            else
                            {
                                dcn.KU("kind", "Singleton");
                            }
                            if (!parentIsSingle)
                            {
                                if (!hasParentFilter)
                                {
                                    hasExpand = !StringUtil.QL(Options.J());
                                    dcn.KU("expand", Options.J());
                                    // pushonnavigation is only set when the request goes through
                                    // the parent's $expand: either no explicit URL, or a URL that
                                    // itself contains "$expand=".
                                    if (!hasUrl || dcn.Dz("url").Contains("$expand="))
                                    {
                                        NavigationPath = StringHelper.w(href, href.LastIndexOf('/') + 1);
                                        dcn.KU("pushonnavigation", NavigationPath);
                                    }
                                }
                                else
                                {
                                    dcn.KU("parentType", "navigation_set".Equals(table.GetExtraInfo("other:TableKind")) ? "EntitySet" : "Singleton");
                                }
                                href = StringHelper.u(href, 0, href.LastIndexOf('/'));
                            }
                        }
                        else
                        {
                            if (!StringUtil.QL(href))
                            {
                                NavigationPath = StringHelper.w(href, href.LastIndexOf('/') + 1);
                                href = StringHelper.u(href, 0, href.LastIndexOf("/"));
                            }
                        }
                    }
                    else
                    {
                        dcn.KU("kind", table.GetExtraInfo("other:TableKind"));
                        // Expansion of non-navigation tables depends on the "SupportsExpand"
                        // connection property, which defaults to true.
                        if (supportsExpand)
                        {
                            hasExpand = !StringUtil.QL(Options.J());
                            dcn.KU("expand", Options.J());
                        }
                        else
                        {
                            hasExpand = false;
                        }
                    }
                    // When no href is known, it is built from dco and the table name.
                    if (StringUtil.QL(href))
                    {
                        href = dco + StringUtil.QK(tableName);
                    }
                    // A parent-filter URL has already set url and tablehref in ApplyParentFilter
                    // and is left as is. Otherwise a search urltype is switched to an "entityhref"
                    // request on the href.
                    if (!hasParentFilter)
                    {
                        if (dcn.Dz("urltype").Equals("search"))
                        {
                            dcn.KU("url", href);
                            dcn.KU("urltype", "entityhref");
                            dcn.KU("tablename", tableName);
                        }
                        dcn.KU("tablehref", href);
                    }
                }
                CollectDateTimeColumns(table);
                if (!StringUtil.QL(ParentType))
                {
                    dcn.KU("parenttype", ParentType);
                }
                k(dcn);
                J(dcn, table);
                // Reflectvalue columns copy their criteria values into KeyValueOverrides so B can
                // return them with the rows.
                CollectFlaggedValues(columns, "other:reflectvalue", select.GetCriteria(), KeyValueOverrides);
                columnMappings = L(columns, isNavigation, hasExpand);
                // N may have changed since it was first written, for example in ApplyParentFilter,
                // so "useidurl" is written again just before the request runs.
                dcn.KU("useidurl", "" + N);
                OnBeforeExecute();
                // Runs the request with this object as the sink; each returned row arrives through
                // Dispatch.
                context.pK(new SearchHandler(), dcn, this);
                // Passes the last held row with flush set; nothing happens when no rows came back.
                ProcessRow(pendingRow, true);
                pendingRow = null;
                if (keepPaging)
                {
                    // A relative next-page value is resolved against dco. The literal
                    // "cdataoffset" becomes "pageSize|cdataoffset=next skip"; example: page size
                    // 1000 at skip 0 gives "1000|cdataoffset=1000".
                    if (!StringUtil.QL(nextPageUrl) && !nextPageUrl.StartsWith("http"))
                    {
                        if (nextPageUrl.StartsWith("rabbithole="))
                        {
                            nextPageUrl = ExpandChainedUrls(dco, nextPageUrl);
                        }
                        else
                        {
                            if (nextPageUrl.Equals("cdataoffset"))
                            {
                                nextPageUrl = pageSize + "|cdataoffset=" + (CurrentSkip + pageSize);
                            }
                            else
                            {
                                nextPageUrl = ResolveUrl(dco, nextPageUrl);
                            }
                        }
                    }
                    // A paged reader first drains any remaining navigation chain, then receives an
                    // offset marker instead of the URL.
                    if (pageReader is PagedDataReader)
                    {
                        if (!StringUtil.QL(nextPageUrl) && nextPageUrl.StartsWith("rabbithole="))
                        {
                            FollowNavigationPages();
                        }
                        ((PagedDataReader)pageReader).WriteRow("cdataoffset=" + (nextOffset++));
                    }
                    else
                    {
                        ((IRowSource)pageReader).Vl(nextPageUrl);
                    }
                }
                else
                {
                    // Without keepPaging, only paged readers get the last page marker back.
                    if (!StringUtil.QL(pageMarker) && isPagedReader)
                    {
                        if (pageReader is PagedDataReader)
                        {
                            if (!StringUtil.QL(nextPageUrl) && nextPageUrl.StartsWith("rabbithole="))
                            {
                                FollowNavigationPages();
                            }
                            ((PagedDataReader)pageReader).WriteRow(pageMarker);
                        }
                        else
                        {
                            ((IRowSource)pageReader).Vl(pageMarker);
                        }
                    }
                }
                IRecordSource recordSource = (IRecordSource)context.Di("pageprovider");
                // Each distinct next-page URL goes to WritePageMarker, which skips it once the row
                // limit is reached or for paged readers.
                for (int i = 0; i < pageUrls.GetCount(); i++)
                {
                    WritePageMarker(rowCount, rowLimit, dcm, pageUrls.ItemAt(i), !isPagedReader, recordSource);
                }
            }
        }

        /// <summary>
        /// Hook called from Dispatch for each row before it is queued, with the columns held by
        /// Options.H; it does nothing here.
        /// </summary>
        protected internal virtual void PrepareRequest(ColumnGroup columns, DataRow2 row)
        {
        }

        /// <summary>
        /// Hook called after all request settings are written and just before the request runs.
        /// </summary>
        public virtual void OnBeforeExecute()
        {
        }

        protected internal virtual bool UseClientSidePaging()
        {
            return dcr.Vf("UseClientSidePaging", false);
        }

        /// <summary>
        /// Adds key columns that an explicit select list lacks, so rows can still be identified;
        /// lists containing '*' and empty lists are returned unchanged. In navigation queries,
        /// columns that pass w are left out when a parent filter exists, and columns that fail w
        /// are left out when it does not.
        /// </summary>
        protected internal virtual string BuildSelectList(string selectList, ItemList<EvdeFen.Sql.ColumnInfo> keyColumns, bool isNavigation, bool hasParentFilter)
        {
            if (!StringUtil.QL(selectList) && selectList.IndexOf('*') == -1)
            {
                ItemEnumerator<EvdeFen.Sql.ColumnInfo> iterator = keyColumns.GetIterator();
                try
                {
                    while (iterator.MoveNext())
                    {
                        EvdeFen.Sql.ColumnInfo column = iterator.Current;
                        string columnName = v(column);
                        if (!(selectList.IndexOf(columnName) != -1 || (isNavigation && hasParentFilter && w(column)) || (isNavigation && !hasParentFilter && !w(column))))
                        {
                            selectList = selectList + "," + columnName;
                        }
                    }
                }
                finally
                {
                    if (iterator != null)
                    {
                        ((IDisposable)iterator).Dispose();
                    }
                }
            }
            return selectList;
        }

        /// <summary>
        /// Requests each URL of a "rabbithole=" chain in turn through dcm.pK. When a page reports
        /// no next page, the rest of the chain is used. The loop stops when the chain runs out or a
        /// URL uses $expand, and the held row is then passed with flush set.
        /// </summary>
        private void FollowNavigationPages()
        {
            while (true)
            {
                if (StringUtil.QL(nextPageUrl))
                {
                    break;
                }
                string url = SetDirectUrl(nextPageUrl);
                nextPageUrl = "";
                // A URL with "$expand" is not requested here, and neither is the last link of a
                // chain; both are left for the request that follows.
                if (StringUtil.QL(pendingNavigationUrl) || url.Contains("$expand"))
                {
                    break;
                }
                dcm.pK(new SearchHandler(), dcn, this);
                if (StringUtil.QL(nextPageUrl))
                {
                    nextPageUrl = pendingNavigationUrl;
                }
            }
            ProcessRow(pendingRow, true);
            pendingRow = null;
        }

        /// <summary>
        /// Turns a URL or a "rabbithole=" chain into a direct request. For a chain, 11 is the
        /// length of "rabbithole="; the first URL is requested and the rest is kept, re-prefixed,
        /// in pendingNavigationUrl.
        /// </summary>
        private string SetDirectUrl(string url)
        {
            string result;
            if (url.StartsWith("rabbithole="))
            {
                if (url.IndexOf("|") > -1)
                {
                    url = StringHelper.w(url, 11);
                    pendingNavigationUrl = "rabbithole=" + StringHelper.w(url, url.IndexOf('|') + 1);
                    url = StringHelper.u(url, 0, url.IndexOf('|'));
                }
                else
                {
                    url = StringHelper.w(url, 11);
                    pendingNavigationUrl = "";
                }
            }
            // A URL without "$expand=" fetches the navigation target itself, so the keys that push
            // results through the parent are removed while IsNavigationEnabled is set.
            if (!url.Contains("$expand=") && IsNavigationEnabled)
            {
                dcn.Ux("pushonnavigation");
                dcn.Ux("parentType");
                dcn.Ux("navigationType");
                NavigationPath = "";
            }
            dcn.KU("url", url);
            dcn.KU("directurl", url);
            dcn.KU("urltype", "direct");
            result = url;
            return result;
        }

        /// <summary>
        /// Builds "EXECUTE name col='value',..." from the equality criteria on reflectvalue columns
        /// and sends a row for each result row. Each row repeats the input values and then the
        /// result columns; a result column with the same name is given after its input value.
        /// </summary>
        private void ExecuteAsStoredProcedure(EvdeFen.Sql.SqlQueryStatement statement, string procedureName, EvdeFen.Sql.ColumnInfo[] columns)
        {
            ItemList<string> names = new ItemList<string>();
            ItemList<string> values = new ItemList<string>();
            foreach (EvdeFen.Sql.ColumnInfo column in columns)
            {
                if (StringUtil.yc(column.GetExtraInfo("other:reflectvalue"), false))
                {
                    string value = FindParameterValue((EvdeFen.Sql.SqlExpression)statement.GetCriteria(), column.GetColumnName());
                    if (value != null)
                    {
                        names.Add(column.GetColumnName());
                        values.Add(value);
                    }
                }
            }
            SqlTextBuilder args = new SqlTextBuilder();
            for (int i = 0; i < names.GetCount(); i++)
            {
                if (i > 0)
                {
                    args.Uj(",");
                }
                // Single quotes in values are doubled so each value stays one quoted literal.
                // Example: O'Brien is sent as 'O''Brien'.
                args.Uj(names.ItemAt(i)).Uj("='").Uj(values.ItemAt(i).Replace("'", "''")).Uj("'");
            }
            EvdeFen.Sql.SqlParser procedureParser = EvdeFen.Sql.SqlParser.Parse(string.Concat("EXECUTE ", procedureName, " ", args.ToString()));
            try
            {
                EvdeFen.Sql.IResultSet result = dcr.xC().ExecuteQuery(new DataStatement2(dcr, new EvdeFen.Sql.SQLQuery(procedureParser, 1)), new EvdeFen.Sql.QueryParameterCollection(), 0);
                while (result.Next())
                {
                    for (int i = 0; i < names.GetCount(); i++)
                    {
                        dcm.gl(names.ItemAt(i), values.ItemAt(i));
                    }
                    EvdeFen.Sql.ColumnInfo[] resultColumns = result.GetMetadata();
                    foreach (EvdeFen.Sql.ColumnInfo resultColumn in resultColumns)
                    {
                        object value = result.GetValue(resultColumn.GetOrdinal());
                        dcm.gl(resultColumn.GetColumnName(), value == null ? null : value.ToString());
                    }
                    dcm.Dj();
                }
            }
            catch (Exception ex)
            {
                // Errors from running the procedure are wrapped in ConnectorException. Errors
                // thrown earlier by FindParameterValue are outside this try and are not wrapped.
                throw new ConnectorException(ex);
            }
        }

        /// <summary>
        /// Writes the "collections" key with the comma-separated names of collection columns, using
        /// the internal column name when one is given. Key columns of navigation tables are left
        /// out. Column names containing '[' or ']' are also registered under renamepath with a
        /// lower-cased rename.
        /// </summary>
        private static void AddCollectionColumns(DataRow2 row, EvdeFen.Sql.ColumnInfo[] columns, bool isNavigation)
        {
            SqlTextBuilder collections = new SqlTextBuilder();
            row.Ut("elementmap:path");
            foreach (EvdeFen.Sql.ColumnInfo column in columns)
            {
                if (!(isNavigation && column.GetIsKey()))
                {
                    if (StringUtil.yc(column.GetExtraInfo("other:iscollection"), false))
                    {
                        string name = column.GetColumnName();
                        if (!StringUtil.QL(column.GetExtraInfo("other:internalcolumnname")))
                        {
                            name = column.GetExtraInfo("other:internalcolumnname");
                        }
                        collections.Uj((collections.L() > 0 ? "," : "") + name);
                    }
                }
                if (column.GetColumnName().IndexOf('[') > -1 || column.GetColumnName().IndexOf(']') > -1)
                {
                    row.KA("renamepath", column.GetColumnName());
                    row.KA("rename", column.GetColumnName().ToLower());
                }
            }
            row.KU("collections", collections.ToString());
        }

        /// <summary>
        /// Tries to address the parent entity from the criteria through P. N is cleared during that
        /// call and restored only when a URL comes back; if R asks to skip, or no URL results, the
        /// method returns false and the caller falls back to expansion.
        /// </summary>
        private bool ApplyParentFilter(IRequestContext context, DataRow2 row, EvdeFen.Sql.TableInfo table, EvdeFen.Sql.ColumnInfo[] columns, EvdeFen.Sql.SqlQueryStatement statement)
        {
            string href = table.GetExtraInfo("other:TableHref");
            string entitySet = StringHelper.w(href, href.LastIndexOf('/') + 1);
            bool skipFilter = R(columns, (EvdeFen.Sql.IDataConnection)dcr, statement, StringUtil.yc(table.GetExtraInfo("other:ParentIsSingle"), false));
            bool applied;
            if (!skipFilter)
            {
                bool useIdUrl = N;
                N = false;
                string url = P(statement.GetCriteria(), table, M());
                if (!StringUtil.QL(url))
                {
                    // The parent key values from the criteria are kept in KeyValueOverrides so B
                    // can include them on rows from the parent-addressed URL.
                    CollectParentKeyValues(columns, KeyValueOverrides, statement.GetCriteria());
                    N = useIdUrl;
                    dcn.KU("url", url);
                    dcn.KU("tablehref", url);
                    dcn.KU("entityset", entitySet);
                    dcn.KU("urltype", "search");
                    HasSearchCriteria = true;
                    applied = true;
                }
                else
                {
                    applied = false;
                }
            }
            else
            {
                applied = false;
            }
            return applied;
        }

        /// <summary>
        /// Writes one "parentid:" key, named after the internal column name, for each column that
        /// passes w; its value is the visible column name.
        /// </summary>
        private static void AddParentIdColumns(EvdeFen.Sql.ColumnInfo[] columns, DataRow2 row)
        {
            foreach (EvdeFen.Sql.ColumnInfo column in columns)
            {
                if (w(column))
                {
                    row.KU("parentid:" + column.GetExtraInfo("other:internalcolumnname"), column.GetColumnName());
                }
            }
        }

        /// <summary>
        /// Looks up the criteria value of each key column that passes w and stores it in the map
        /// under the column name.
        /// </summary>
        private static void CollectParentKeyValues(EvdeFen.Sql.ColumnInfo[] columns, CacheDictionary<string, string> values, EvdeFen.Sql.SqlConditionNode criteria)
        {
            EvdeFen.Sql.ColumnInfo[] allColumns = columns;
            foreach (EvdeFen.Sql.ColumnInfo column in allColumns)
            {
                if (column.GetIsKey() && w(column))
                {
                    string value = ColumnLister.Qh(criteria, column.GetColumnName());
                    if (!StringUtil.QL(value))
                    {
                        values.c(column.GetColumnName(), value);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when criteria is null. Otherwise it considers only columns whose flag reads
        /// true, looks up each one's criteria value and stores it in the map under the column name.
        /// </summary>
        private static void CollectFlaggedValues(EvdeFen.Sql.ColumnInfo[] columns, string flag, EvdeFen.Sql.SqlConditionNode criteria, CacheDictionary<string, string> values)
        {
            EvdeFen.Sql.ColumnInfo[] allColumns = columns;
            foreach (EvdeFen.Sql.ColumnInfo column in allColumns)
            {
                if (!(StringUtil.QL(column.GetExtraInfo(flag)) || !StringUtil.yc(column.GetExtraInfo(flag), false) || criteria == null))
                {
                    string value = ColumnLister.Qh(criteria, column.GetColumnName());
                    if (!StringUtil.QL(value))
                    {
                        values.c(column.GetColumnName(), value);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when base.r passes the StringUtil.QL check. It adds the lower-cased name of
        /// each column with data type code 6 and internal type "Edm.DateTime".
        /// </summary>
        protected internal virtual void CollectDateTimeColumns(EvdeFen.Sql.TableInfo table)
        {
            if (!StringUtil.QL(base.r))
            {
                ColumnGroup group = ColumnLister.X(dcm, table.GetCatalogName(), table.GetSchemaName(), table.GetTableName());
                for (int i = 0; i < group.y(); i++)
                {
                    EvdeFen.Sql.ColumnInfo column = group.h(i);
                    if (column.GetDataType() == 6 && "Edm.DateTime".Equals(column.GetExtraInfo("other:internaldatatype")))
                    {
                        DateTimeColumnNames.Add(column.GetColumnName().ToLower());
                    }
                }
            }
        }

        /// <summary>
        /// Called for each result row. The previous held row is processed without flush and the new
        /// one is held, so every row is processed one call later.
        /// </summary>
        public virtual void Dispatch(DataRow2 row)
        {
            PrepareRequest(Options.H, row);
            ProcessRow(pendingRow, false);
            pendingRow = row;
        }

        /// <summary>
        /// Handles a row: copies "odata:count" into "count" on the first row, works out the
        /// next-page URL from the row's metadata and the pending chain, then hands the row to B
        /// with the current marker.
        /// </summary>
        private void ProcessRow(DataRow2 row, bool flush)
        {
            if (!(row == null))
            {
                if (isFirstRow && parser != null && row.Df())
                {
                    ObjectDictionary values = (ObjectDictionary)row.Dm();
                    if (values.ContainsKey("odata:count") && !values.ContainsKey("count"))
                    {
                        values.G("count", values.T("odata:count"));
                    }
                    ColumnLister.Qk(row, parser.GetStatement().GetColumns());
                }
                rowCount++;
                pageMarker = nextPageUrl;
                // When the first row carries "meta:keeppaging", its value becomes the
                // continuation. In that case the row is only counted and is not passed to B.
                if (isFirstRow && !StringUtil.QL(row.Dz("meta:keeppaging")))
                {
                    keepPaging = true;
                    nextPageUrl = row.Dz("meta:keeppaging");
                }
                else
                {
                    // The next page is looked up again when none is known yet or a navigation
                    // chain is pending. That way each page of a chain can report its own next
                    // page.
                    if ((StringUtil.QL(nextPageUrl) || !StringUtil.QL(pendingNavigationUrl)) && row.Df())
                    {
                        row.Dz();
                        if (UseServerPaging)
                        {
                            nextPageUrl = G(row, dcn);
                        }
                        else
                        {
                            if (row.Dm().ContainsKey("meta:nextpage"))
                            {
                                string nextPage = row.Dz("meta:nextpage");
                                if (!StringUtil.QL(pendingNavigationUrl) && !StringUtil.QL(nextPage))
                                {
                                    // A page inside a chain keeps the rest of the chain. Its next
                                    // page is put in front, and the pending remainder follows
                                    // after '|', minus its 11-character "rabbithole=" prefix.
                                    nextPageUrl = "rabbithole=" + (nextPage.StartsWith("rabbithole=") ? StringHelper.w(nextPage, 11) : nextPage) + "|" + StringHelper.w(pendingNavigationUrl, 11);
                                }
                                else
                                {
                                    if (!StringUtil.QL(nextPage))
                                    {
                                        nextPageUrl = nextPage;
                                    }
                                    else
                                    {
                                        if (!StringUtil.QL(pendingNavigationUrl))
                                        {
                                            nextPageUrl = pendingNavigationUrl;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (!StringUtil.QL(pendingNavigationUrl))
                                {
                                    nextPageUrl = pendingNavigationUrl;
                                }
                            }
                        }
                        // Non-absolute next-page values are resolved against dco, link by link for
                        // chains.
                        if (!(StringUtil.QL(nextPageUrl) || nextPageUrl.StartsWith("http")))
                        {
                            if (nextPageUrl.StartsWith("rabbithole="))
                            {
                                nextPageUrl = ExpandChainedUrls(dco, nextPageUrl);
                            }
                            else
                            {
                                nextPageUrl = ResolveUrl(dco, nextPageUrl);
                            }
                        }
                        pageMarker = nextPageUrl;
                    }
                    // Under client paging the marker is an increasing offset and not the server's
                    // URL.
                    if (UseClientPaging)
                    {
                        pageMarker = "cdataoffset=" + (nextOffset++);
                    }
                    if (!(StringUtil.QL(nextPageUrl) || nextPageUrl.Equals(lastPageUrl)))
                    {
                        pageUrls.Add(nextPageUrl);
                    }
                    lastPageUrl = nextPageUrl;
                    B(row, isFirstRow || flush, columnMappings, NavigationPath, pageMarker, rowCount, !isPagedReader, rowLimit, KeyValueOverrides, DateTimeColumnNames);
                    isFirstRow = false;
                }
            }
        }

        /// <summary>
        /// Resolves each '|'-separated link of a chain against baseUrl and joins them again behind
        /// one "rabbithole=" prefix. When only one link remains, the prefix is removed again,
        /// leaving a plain URL.
        /// </summary>
        private string ExpandChainedUrls(string baseUrl, string chain)
        {
            string[] parts = StringUtil.ou(chain, true, '|');
            parts[0] = parts[0].Substring(11);
            SqlTextBuilder builder = new SqlTextBuilder();
            foreach (string part in parts)
            {
                builder.Uj((builder.L() > 0 ? "|" : "rabbithole=") + ResolveUrl(baseUrl, part));
            }
            if (builder.q("|") == -1)
            {
                builder.X(0, 11, "");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Joins a relative URL to baseUrl. URLs starting with "http" and a null base are returned
        /// unchanged, and one leading '/' is dropped. When the URL repeats the base's last segment
        /// or its path, that part is not doubled; for example a base ending in "/svc/" with
        /// "svc/Orders" yields the base followed by "Orders".
        /// </summary>
        private static string ResolveUrl(string baseUrl, string url)
        {
            if (!(!url.ToLower().StartsWith("http") && baseUrl != null))
            {
                return url;
            }
            if (url.IndexOf('/') == 0)
            {
                url = StringHelper.w(url, 1);
            }
            string lastSegment = StringHelper.w(baseUrl, baseUrl.LastIndexOf("/") + 1);
            if (url.StartsWith(lastSegment))
            {
                baseUrl = StringHelper.u(baseUrl, 0, baseUrl.LastIndexOf('/') + 1);
            }
            string result = (baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/") + url;
            string path = null;
            if (baseUrl.StartsWith("https"))
            {
                path = StringHelper.w(baseUrl, 8);
            }
            else
            {
                path = StringHelper.w(baseUrl, 7);
            }
            if (path.IndexOf('/') > -1 && path.IndexOf('/') < path.Length - 1)
            {
                path = StringHelper.w(path, path.IndexOf('/') + 1);
                if (url.StartsWith(path))
                {
                    result = (baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/") + StringHelper.w(url, path.Length);
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the WHERE tree for an equality on columnName and returns its literal as a string,
        /// or null when none is found. AND branches are searched left first, OR throws, and a
        /// non-equal comparison on the column also throws.
        /// </summary>
        private static string FindParameterValue(EvdeFen.Sql.SqlExpression expression, string columnName)
        {
            if (expression == null)
            {
                return null;
            }
            string value = null;
            if (expression is EvdeFen.Sql.SqlCondition)
            {
                EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)expression;
                if (condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And)
                {
                    value = FindParameterValue(condition.GetLeft(), columnName);
                    if (value == null)
                    {
                        value = FindParameterValue(condition.GetRight(), columnName);
                    }
                }
                else
                {
                    if (condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.Or)
                    {
                        throw ErrorFactory.R("", "The 'OR' logical operator is not allowed in queries from stored procedures listed as views.");
                    }
                }
            }
            else
            {
                if (expression is EvdeFen.Sql.SqlCriteria)
                {
                    EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)expression;
                    bool matches = criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && StringUtil.yr(((EvdeFen.Sql.SqlGeneralColumn)criteria.GetLeft()).GetColumnName(), columnName) || criteria.GetRight() is EvdeFen.Sql.SqlGeneralColumn && StringUtil.yr(((EvdeFen.Sql.SqlGeneralColumn)criteria.GetRight()).GetColumnName(), columnName);
                    if (matches)
                    {
                        EvdeFen.Sql.ComparisonType comparison = criteria.GetOperator();
                        if (comparison != EvdeFen.Sql.ComparisonType.EQUAL)
                        {
                            throw ErrorFactory.R("", "The '{0}' operator is not supported. Only the '=' operator is supported for the view columns which are inputs of a stored procedure.", new object[]
                            {
                                new EvdeFen.Sql.SqlCriteria(null, comparison, null).GetOperatorAsString()
                            });
                        }
                        // The literal may stand on either side of the comparison; the right side
                        // is checked first.
                        if (criteria.GetRight() is EvdeFen.Sql.SqlValueExpression)
                        {
                            value = criteria.GetRight().Evaluate().GetValueAsString(null);
                        }
                        else
                        {
                            if (criteria.GetLeft() is EvdeFen.Sql.SqlValueExpression)
                            {
                                value = criteria.GetLeft().Evaluate().GetValueAsString(null);
                            }
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Writes "count|url" to the record source only when the writer is enabled, the url passes
        /// the StringUtil.QL check and no positive limit has been reached. Example: 100 rows with
        /// limit 100 writes nothing, while limit 0 writes "100|url".
        /// </summary>
        private static void WritePageMarker(int count, int limit, IRequestContext context, string url, bool enabled, IRecordSource recordSource)
        {
            if (!(count > limit && limit > 0 || count >= limit && limit > 0 || StringUtil.QL(url) || !enabled))
            {
                recordSource.Vl(count + "|" + url);
            }
        }
    }
}
