using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// Base of the searches: T turns the SELECT of the context into OData query options with the
	/// query builder (P: $select, $filter, $orderby, $expand), then reads the entity set at O page
	/// by page ($top is the PageSize setting, $skip moves on by the rows read, l) until a page
	/// comes back short, the statement's row limit is reached or the subclass stops paging
	/// (tl, D). eF maps each row's service names to the columns (lN) and hands it on.
	/// </summary>
	internal class SearchOperationBase : TableOperationBase {
		/// <summary>The address of the entity set read.</summary>
		public string O;
		/// <summary>The query builder.</summary>
		public ProjectQueryBuilder P;
		/// <summary>The rows read so far: the $skip of the next page.</summary>
		public int l;
		/// <summary>Whether the search reads further pages.</summary>
		public bool D = true;

		private int pageRows;
		private int pageSize;
		private int rowLimit = -1;
		private int rowsHanded;
		private Wt columns;
		private gcY<string, string> mappings;
		private bool countOnly;
		private bool inlineCount;
		private int counted;
		private int skipped;
		private readonly List<OperationItem> held = new List<OperationItem>();

		/// <summary>Runs the search of the context's SELECT.</summary>
		public void T(OperationContext context) {
			SqlParser parser = ContextAccessors.GetQuery(context);
			SqlQueryStatement select = parser.GetSelect();
			string tableName = select.GetTableName();
			columns = ContextAccessors.GetColumns(context) ?? OperationHelpers.W(context, tableName);
			if (P == null) {
				P = new ProjectQueryBuilder();
			}
			P.n(columns);
			P.L(select);
			mappings = lN(columns.y(), false, false);
			// A SELECT of COUNT alone (the builder's count mode): the rows are counted as they are
			// read and one row with the count is handed on.
			countOnly = P.y() == "CountOnly";
			// COUNT beside other columns (the builder's inline count) is the number of rows the
			// query gives, set in each row: the rows are read to the end, counted, then handed on.
			// Grouped counts are not built (the service takes no aggregates here).
			inlineCount = P.y() == "InlineCount" && select.GetGroupBy().Size() == 0;
			TableInfo table = ContextAccessors.GetTable(context);
			if (Bc.EE(O) && table != null && ContextAccessors.IsNavigation(table)) {
				// A navigation view is read at its address below its parents, as the slicer gives
				// them: Projects(guid'p')/Tasks(guid't')/Calendar. A single navigation answers with
				// the entity itself, not a list.
				O = RequestSetup.n(cze, false, false);
				if (Bc.DY(table.GetExtraInfo("other:TableKind"), "navigation_single")) {
					cze.RF("setcustompaths", "/json");
					D = false;
				}
			}
			if (Bc.EE(O)) {
				string url = cze.Fj("url") ?? "";
				O = url + (url.EndsWith("/") ? "" : "/") + tableName;
			}
			pageSize = czi.gj("PageSize", 1000);
			if (pageSize <= 0) {
				pageSize = 1000;
			}
			rowLimit = select.GetLimit();
			l = Math.Max(select.GetOffset(), 0);
			if (inlineCount) {
				// The count takes in the rows before the OFFSET too: they are read and passed over here.
				skipped = l;
				l = 0;
			}
			gBj<string> fields = new gBj<string>();
			foreach (ColumnInfo column in columns.y()) {
				fields.Add(column.GetColumnName());
			}
			int fetchLimit = inlineCount ? -1 : rowLimit;
			int page = 0;
			do {
				List<string> options = new List<string>();
				AddOption(options, "$select", P.H());
				AddOption(options, "$filter", P.p());
				AddOption(options, "$orderby", P.X());
				AddOption(options, "$expand", P.D());
				if (D) {
					options.Add("$skip=" + l.ToString(CultureInfo.InvariantCulture));
				}
				int top = D ? pageSize : 0;
				if (fetchLimit >= 0 && (top == 0 || fetchLimit - rowsHanded < top)) {
					top = fetchLimit - rowsHanded;
				}
				pageRows = 0;
				A(cze, false, null, O, string.Join("&", options.ToArray()), page++, false, top, null, fields);
				l += pageRows;
			} while (D && tl() && (fetchLimit < 0 || rowsHanded < fetchLimit));
			if (inlineCount) {
				foreach (OperationItem row in held) {
					foreach (SqlColumn column in select.GetColumns()) {
						if (column is SqlFormulaColumn && Bc.DY(column.GetColumnName(), "count")) {
							row.RF(column.GetColumnName(), counted.ToString(CultureInfo.InvariantCulture));
						}
					}
					I.PushItem(row);
				}
			}
			if (countOnly) {
				foreach (SqlColumn column in select.GetColumns()) {
					I.Pw(column.GetColumnName(), counted.ToString(CultureInfo.InvariantCulture));
				}
				I.FO();
			}
		}

		private static void AddOption(List<string> options, string name, string value) {
			if (!Bc.EE(value)) {
				options.Add(name + "=" + value);
			}
		}

		/// <summary>Whether another page follows: the last one came back full.</summary>
		protected internal virtual bool tl() {
			return pageRows > 0 && pageRows >= pageSize;
		}

		/// <summary>The address of one entity found by its key values (compile-only here: searches by key go through the entity URL).</summary>
		protected internal virtual string lY(SqlConditionNode condition, TableInfo table, double version) {
			return null;
		}

		/// <summary>The address of the entity of a row (compile-only here).</summary>
		protected internal virtual string x(gcY<string, MetadataColumn> values, TableInfo table, double version, bool flag, OperationItem row, string path) {
			return null;
		}

		/// <summary>Reads one page: the entity set at path with the query options, at most limit rows (0: no $top).</summary>
		protected internal virtual void A(OperationItem request, bool flag, gcY<string, string> headers, string path, string query, int count, bool option, int limit, gcY<string, string> parameters, gBj<string> fields) {
			string url = path;
			if (!Bc.EE(query)) {
				url += (url.Contains("?") ? "&" : "?") + query;
			}
			if (limit > 0) {
				url += (url.Contains("?") ? "&" : "?") + "$top=" + limit.ToString(CultureInfo.InvariantCulture);
			}
			request.RF("url", url);
			request.RF("method", "GET");
			tB();
			// The entities a search names for expansion (Stages: Phase, WorkflowStatusPage...) go
			// with the request as $expand.
			string expand = request.Fj("expand");
			if (!Bc.EE(expand) && !request.Fj("url").Contains("$expand=")) {
				request.RF("url", request.Fj("url") + (request.Fj("url").Contains("?") ? "&" : "?") + "$expand=" + expand.Replace(" ", ""));
			}
			request.RF("repeatElementXPath", Bc.Coalesce(request.Fj("setcustompaths"), "/json/value"));
			I.Bj(new JsonRequestOperation(), request, this);
		}

		/// <summary>The service names that stand for columns under another name: service name (lower case, path parts joined by "_") to column name.</summary>
		public virtual gcY<string, string> lN(ColumnInfo[] columns, bool firstOption, bool secondOption) {
			gcY<string, string> names = new gcY<string, string>();
			foreach (ColumnInfo column in columns) {
				string internalName = Bc.Coalesce(column.GetExtraInfo("other:internalname"), column.GetColumnName());
				names.T(internalName.Replace('/', '_').ToLowerInvariant(), column.GetColumnName());
			}
			return names;
		}

		/// <summary>Each row: its values under the column names, handed on.</summary>
		public override void eF(OperationItem row) {
			pageRows++;
			if (countOnly) {
				counted++;
				return;
			}
			if (inlineCount) {
				counted++;
				if (skipped > 0) {
					skipped--;
					return;
				}
			}
			if (rowLimit >= 0 && rowsHanded >= rowLimit) {
				return;
			}
			foreach (string name in row.ListAttrs()) {
				string column = mappings == null ? null : mappings.n(name.ToLowerInvariant());
				if (column != null && !Bc.DY(column, name)) {
					row.RF(column, row.Fj(name));
				}
			}
			// The rows below a parent (Projects(guid'x')/Tasks) belong to the parent the request
			// names: its key value is the one the address was built from, not the row's own id.
			foreach (string key in ContextAccessors.GetParentKeys(cze)) {
				if (!Bc.EE(cze.Fj(key))) {
					row.RF(key, cze.Fj(key));
				}
			}
			rowsHanded++;
			if (inlineCount) {
				held.Add(row);
				return;
			}
			I.FO();
		}

		/// <summary>Called before each page is read.</summary>
		public virtual void tB() {
		}
	}
}
