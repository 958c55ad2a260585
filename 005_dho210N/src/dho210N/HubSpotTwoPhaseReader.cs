/*
 * Reads records in two phases. On a fresh query, Read pages through an ID listing in "getids"
 * mode, collecting record IDs and their lastUpdatedTime values, filtered against the since value
 * and capped by the query limit. It then switches to "getbyid" and fetches records one ID at a
 * time, or in batches of vid parameters for kind bc. fv receives every returned row, maps it into
 * the table's column order and pushes it. It also builds the "rows@next" continuation, for example
 * "NextPage=42;IdList=8,9;TimestampList=5,6". A later Read parses that string back into ids and
 * timestamps and resumes instead of listing again.
 */
using System;

using EvdeFen.Sql;

namespace dho210N {
	internal class HubSpotTwoPhaseReader : Om, Ks {
		/// <summary>
		/// The kind asked for; baseType is the record kind derived from it, and most branching uses
		/// baseType except the cmd (history) checks.
		/// </summary>
		private HubSpotAddresses.Kind tableType = 0;
		/// <summary>
		/// Stores the column mappings before Read runs, so they are already set when ProcessHistory
		/// reads cmz for history rows.
		/// </summary>
		public void ReadWithColumnMappings(HubSpotAddresses.Kind type, HubSpotOperationContext ctx, HubSpotScriptItem req, string table, long since, wQJ<string, string> mappings) {
			cmz = mappings;
			Read(type, ctx, req, table, since);
		}
		private HubSpotAddresses.Kind baseType = 0;
		/// <summary>
		/// ids and timestamps act as queues: index 0 is the record being fetched, and entries are
		/// removed from the front as records are processed.
		/// </summary>
		private JavaStyleList<string> ids = new JavaStyleList<string>();
		private JavaStyleList<string> timestamps = new JavaStyleList<string>();
		private TextBuilder urlBuilder = new TextBuilder();
		/// <summary>
		/// Continuation read from the "rows@next" input, or built in fv from the IDs that remain.
		/// </summary>
		private string nextState = "";
		/// <summary>
		/// Once non-empty, it ends the getbyid loop in Read and is emitted as "rows@next".
		/// </summary>
		private string nextPage = "";
		private string offsetParam = "";
		private string idColumn = "id";
		private int rowCount = 0;
		private int paramIndex = 0;
		/// <summary>
		/// For kinds other than bc, fv stops after this many counted records and emits the
		/// remaining IDs as the continuation.
		/// </summary>
		private static int PageSize = 50;
		private int limit = 0;
		/// <summary>
		/// Number of vid parameters per batch request for kind bc; lowered to 25 when history (cmd)
		/// is read.
		/// </summary>
		private int batchSize = DefaultBatchSize;
		private static int DefaultBatchSize = 100;
		private static int HistoryBatchSize = 25;
		/// <summary>
		/// Filtering in ch applies only when this is above zero; -1 collects every listed ID.
		/// </summary>
		private long minUpdatedTime = -1;
		private bool continuePaging = false;
		private bool moreIds = true;
		/// <summary>
		/// Reset at the start of each ch call, so for non-bc kinds rowCount rises once per request
		/// rather than once per returned row.
		/// </summary>
		private bool counted = false;
		/// <summary>
		/// Maps lower-cased column names, plus underscore aliases built from relative xpaths, to
		/// column positions in the table.
		/// </summary>
		private KeyValueTable columnIndexes = new KeyValueTable();
		public void Read(HubSpotAddresses.Kind type, HubSpotOperationContext ctx, HubSpotScriptItem req, string table, long since) {
			this.tableType = type;
			this.baseType = HubSpotAddresses.RecordKind(type);
			this.context = ctx;
			this.request = req;
			this.minUpdatedTime = since;
			string repeatXPath = HubSpotAddresses.RowsPath(baseType);
			IDataConnection conn = (IDataConnection) ctx.GetObject("connection");
			ReaderDriver runner = new ReaderDriver(conn, this);
			SqlQueryStatement select = ((SqlParser) ctx.GetObject("query")).GetSelect();
			limit = select.GetLimit();
			// The SELECT limit is kept only when the query has no criteria and no ORDER BY and the
			// kind is not cmd; otherwise limit is 0, meaning no cap.
			if (!(select.GetCriteria() == null && select.GetOrderBy().Size() <= 0 && this.tableType != HubSpotAddresses.Kind.cmd)) {
				limit = 0;
			}
			if (select.GetCriteria() != null && select.GetCriteria() is SqlCriteria) {
				// Only a single top-level SqlCriteria sets the operator; ch uses it to choose
				// between > and >= against minUpdatedTime.
				comparison = ((SqlCriteria) select.GetCriteria()).GetOperator();
			}
			if (this.baseType == HubSpotAddresses.Kind.bc) {
				request.ClearValues("aggregatexpaths");
				request.ClearValues("aggregatenames");
			}
			ColumnInfo[] columns = gg.S(conn, select.GetTableName());
			int index;
			for (index = 0; index < columns.Length; index++) {
				string name = columns[index].GetColumnName().ToLower();
				columnIndexes.E(name, index);
				if (ax.fM(columns[index].GetExtraInfo("other:isaggregate"), false)) {
					if (this.baseType == HubSpotAddresses.Kind.bc) {
						request.AddValue("aggregatexpaths", repeatXPath + columns[index].GetExtraInfo("other:relativexpath"));
						request.AddValue("aggregatenames", columns[index].GetColumnName());
					}
				} else if (!ax.LZ(columns[index].GetExtraInfo("other:relativexpath"))) {
					// Example: relative xpath "/Properties/Email/Value" becomes
					// "properties/email/value" after lowercasing and dropping the first character,
					// then "properties_email_value"; it maps to the same index unless that key
					// already exists.
					string alias = columns[index].GetExtraInfo("other:relativexpath").ToLower();
					alias = JavaStrings.Substring(alias, 1);
					alias = alias.Replace("/", "_");
					if (!ax.fc(name, alias) && !columnIndexes.ContainsKey(alias)) {
						columnIndexes.E(alias, index);
					}
				}
			}
			idColumn = GetIdColumn(type);
			// An empty continuation means a fresh query; otherwise the ID list is rebuilt from it
			// below.
			this.nextState = context.GetInput("rows@next");
			string nextOffset = "";
			HubSpotCriteriaBuilder builder = new HubSpotCriteriaBuilder();
			SqlParser parser = (SqlParser) ctx.GetObject("query");
			builder.SetTableColumns(gg.p(ctx, parser.GetStatement().GetTableName()));
			bool showMemberships = ((CC) conn).xR("ShowListMemberships", true);
			builder.SetListMembershipsEnabled(showMemberships);
			builder.BuildSelectPath(parser.GetSelect());
			string url = HubSpotAddresses.Read(builder.GetRequestPath(), builder.GetEndpoint());
			if (this.tableType == HubSpotAddresses.Kind.cmd) {
				request.SetValue("setusesink", "false");
				batchSize = HistoryBatchSize;
			}
			if (this.tableType == HubSpotAddresses.Kind.bc) {
				table = parser.GetStatement().GetTableName();
				// Example: "...?vid=1&vid=2" gives "vid=1&vid=2" after the '?', then "vid=1vid=2"
				// once ampersands are removed, which ax.UH then splits on "vid=".
				string query = JavaStrings.Substring(url, url.IndexOf('?') + 1).Replace("&", "");
				ids = ax.kh(ax.UH(query, true, "vid="));
			} else if (ax.LZ(this.nextState)) {
				HubSpotAddresses.Kind listType = HubSpotAddresses.IdListingKind(type);
				string listXPath = HubSpotAddresses.RowsPath(listType);
				offsetParam = HubSpotAddresses.PagingParameter(listType);
				request.SetValue("url", url);
				request.SetValue("repeatelement", listXPath);
				// The page-size parameter takes this slot and paramIndex moves past it, so ch
				// later writes the offset into the next slot.
				paramIndex = request.GetValueCount("paramnames");
				countParam = HubSpotAddresses.PageSizeParameter(listType);
				if (!ax.LZ(countParam)) {
					countValue = HubSpotAddresses.PageSize(listType);
					// Example: listing page size 100 and LIMIT 10 ask for 10 IDs per page.
					if (limit > 0 && limit < countValue) {
						countValue = limit;
					}
					countParamIndex = paramIndex;
					request.SetValueAt("paramnames", countParam, paramIndex);
					request.SetValueAt("paramvalues", countValue + "", paramIndex++);
				}
				mode = "getids";
				while (moreIds) {
					try {
						runner.ch();
					}
					catch (UK ex) {
						throw new Us(ax.kc(ex));
					}
					catch (Exception ex) {
						throw new Us(ex);
					}
				}
				// Phase one counted IDs in rowCount; it is reset so fv counts fetched records from
				// zero.
				rowCount = 0;
			} else {
				if (this.nextState.StartsWith("NextPage=")) {
					// Example: "NextPage=abc;IdList=1,2" gives offset "abc" and leaves
					// "IdList=1,2"; Substring(…, 7) below drops "IdList=".
					nextOffset = JavaStrings.Substring(this.nextState, 9, this.nextState.IndexOf(';'));
					this.nextState = JavaStrings.Substring(this.nextState, this.nextState.IndexOf(';') + 1);
				}
				string idList = JavaStrings.Substring(this.nextState, 7);
				if (idList.IndexOf(";TimestampList=") > 0) {
					// The offset adds 15, the length of ";TimestampList=", so only the
					// comma-separated values remain.
					string[] stamps = ax.Uv(JavaStrings.Substring(idList, idList.IndexOf(";TimestampList") + 15), true, ',');
					timestamps = ax.kh(stamps);
					idList = JavaStrings.Substring(idList, 0, idList.IndexOf(";TimestampList"));
				}
				string[] idValues = ax.Uv(idList, true, ',');
				ids = ax.kh(idValues);
			}
			// The listing's page-size and offset parameters are cleared so they do not reach the
			// record requests.
			request.ClearValues("paramnames");
			request.ClearValues("paramvalues");
			string apiKey = conn.GetConnectionProperty("APIKey");
			if (!ax.LZ(apiKey)) {
				apiKey = HubSpotRequestHandler.b(apiKey);
				request.SetValue("paramnames#", "hapikey");
				request.SetValue("paramvalues#", apiKey);
				request.SetValue("requireaccesstoken", "false");
			} else if (ax.LZ(conn.GetConnectionProperty("oauthaccesstoken"))) {
				throw HubSpotErrors.D("Delete", "All queries against HubSpot must be authenticated. Please consult the help for information on how to authenticate to HubSpot.");
			}
			HubSpotReadHelpers.SetFormSubmissionMode(table, (CC) conn, request, builder.NeedsFullRecords());
			if (builder.NeedsListMemberships()) {
				request.SetValue("paramnames#", "showListMemberships");
				request.SetValue("paramvalues#", "true");
			}
			AddStaticXPaths(repeatXPath, gg.S(conn, table));
			offsetParam = HubSpotAddresses.PagingParameter(baseType);
			request.SetValue("repeatelement", repeatXPath);
			// Resuming inside a paged record response: one request to the base address with the
			// saved offset, and no ID loop.
			if (!ax.LZ(nextOffset)) {
				continuePaging = true;
				request.SetValue("paramnames", offsetParam);
				request.SetValue("paramvalues", nextOffset);
				request.SetValue("url", HubSpotAddresses.BaseAddress(baseType));
				context.SendRequest(new HubSpotPlainRequestOperation(), request, this);
			} else {
				// Each pass fetches the ID or batch at the front of ids. If fv has not set
				// nextPage, the processed IDs and the same number of timestamps are then dropped.
				// Example: bc with 230 IDs and batch size 100 drops 100, 100 and 30. The loop ends
				// when ids is empty or fv sets nextPage.
				while (ax.LZ(this.nextPage)) {
					if (ids.Size() == 0) {
						break;
					}
					mode = "getbyid";
					try {
						runner.ch();
						if (this.nextPage.Equals("")) {
							this.RemoveProcessedIds();
							for (int removed = 0; removed < (this.baseType == HubSpotAddresses.Kind.bc ? batchSize : 1) && timestamps.Size() > 0; removed++) {
								timestamps.RemoveAt(0);
							}
						}
					}
					catch (UK ex) {
						throw new Us(ax.kc(ex));
					}
					catch (Exception ex) {
						throw new Us(ex);
					}
				}
			}
		}
		/// <summary>
		/// Chooses which listing field holds the record ID read in ch; kinds not named here use
		/// "id".
		/// </summary>
		private string GetIdColumn(HubSpotAddresses.Kind type) {
			string column = "id";
			if (type == HubSpotAddresses.Kind.bs || type == HubSpotAddresses.Kind.L || type == HubSpotAddresses.Kind.bc || type == HubSpotAddresses.Kind.be || type == HubSpotAddresses.Kind.bo || type == HubSpotAddresses.Kind.bp || type == HubSpotAddresses.Kind.bq || type == HubSpotAddresses.Kind.cmd) {
				column = "vid";
			} else if (type == HubSpotAddresses.Kind.K) {
				column = "dealid";
			} else if (type == HubSpotAddresses.Kind.z) {
				column = "companyid";
			} else if (type == HubSpotAddresses.Kind.Z) {
				column = "objectid";
			}
			return column;
		}
		/// <summary>
		/// Appends after any existing static entries, keeping staticnames and staticxpaths at the
		/// same slot for each column that has a relative xpath.
		/// </summary>
		private void AddStaticXPaths(string prefix, ColumnInfo[] columns) {
			int slot = request.GetValueCount("staticnames");
			foreach (ColumnInfo column in columns) {
				string xpath = column.GetExtraInfo("other:relativexpath");
				if (!ax.LZ(xpath)) {
					request.SetValueAt("staticnames", column.GetColumnName(), slot);
					request.SetValueAt("staticxpaths", prefix + xpath, slot++);
				}
			}
		}
		/// <summary>
		/// Single-record kinds get "base/&lt;first id&gt;?"; bc gets up to batchSize "vid="
		/// parameters from the front of values; any other kind gets an empty URL. Example: ids
		/// [5,6] give "base?vid=5&amp;vid=6".
		/// </summary>
		private string BuildUrl(HubSpotAddresses.Kind type, JavaStyleList<string> values) {
			string url = "";
			if (type == HubSpotAddresses.Kind.bf || type == HubSpotAddresses.Kind.bd || type == HubSpotAddresses.Kind.bz || type == HubSpotAddresses.Kind.I || type == HubSpotAddresses.Kind.EmailCampaignById) {
				url = HubSpotAddresses.BaseAddress(type) + "/" + values.Get(0) + "?";
			} else if (type == HubSpotAddresses.Kind.bc) {
				urlBuilder.S(0);
				for (int index = 0; index < values.Size() && index < batchSize; index++) {
					if (urlBuilder.t() == 0) {
						urlBuilder.va(HubSpotAddresses.BaseAddress(type)).va("?");
					} else {
						urlBuilder.va("&");
					}
					urlBuilder.va("vid=" + values.Get(index));
					if (this.tableType == HubSpotAddresses.Kind.cmd) {
						// For history reads each batched ID is also appended to idlist#.
						request.SetValue("idlist#", values.Get(index));
					}
				}
				url = urlBuilder.ToString();
			}
			return url;
		}
		/// <summary>
		/// Comma-joins the values from start to the end. Example: [7,8,9] from 1 gives "8,9", which
		/// skips the record currently being fetched.
		/// </summary>
		private string JoinFrom(int start, JavaStyleList<string> values) {
			TextBuilder joined = new TextBuilder();
			while (start < values.Size()) {
				joined.va((joined.t() > 0 ? "," : "") + values.Get(start));
				start++;
			}
			return joined.ToString();
		}
		public void fv(HubSpotScriptItem row) {
			context.GetOutputItem().vy(true);
			// The front timestamp belongs to the record currently being fetched, since both queues
			// are consumed in step.
			if (timestamps.Size() > 0) {
				row.SetValue("LastUpdatedTime", timestamps.Get(0));
			}
			KeyValueTable rowColumns = (KeyValueTable) row.GetColumns();
			ItemEnumeration keys = rowColumns.q();
			RowValues values = (RowValues) row.GetRowValues();
			RowValues mapped = null;
			// bc rows keep their own column table; other rows are copied into columnIndexes order
			// by matching key, and any column not returned stays null.
			if (this.baseType == HubSpotAddresses.Kind.bc) {
				columnIndexes = rowColumns;
				mapped = values;
			} else {
				mapped = new RowValues(columnIndexes.H());
				for (int index = 0; index < columnIndexes.H(); index++) {
					mapped.Add(null);
				}
				while (keys.vy()) {
					object key = keys.vx();
					if (columnIndexes.ContainsKey(key)) {
						int source = (int) rowColumns.C(key);
						int target = (int) columnIndexes.C(key);
						mapped.F(target, values.X(source));
					}
				}
			}
			context.GetOutputItem().SetRowValues(mapped);
			context.GetOutputItem().SetColumns(columnIndexes);
			// bc counts every row, because one batch returns many records; other kinds count one
			// per request.
			if (!counted || this.baseType == HubSpotAddresses.Kind.bc) {
				rowCount++;
				counted = true;
			}
			bool hasMore = ax.fM(row.GetValue("has-more"), false);
			if (!hasMore) {
				hasMore = ax.fM(row.GetValue("hasmore"), false);
			}
			if (this.nextPage.Equals("")) {
				// Example: ids [7,8,9] and a row with has-more true and offset 42 give
				// "NextPage=42;IdList=8,9"; without an offset the bare ID list is emitted.
				if (hasMore || continuePaging) {
					if (ax.LZ(nextState)) {
						nextState = "IdList=" + JoinFrom(1, ids);
					}
					if (hasMore && !ax.LZ(row.GetValue(offsetParam))) {
						nextPage = "NextPage=" + row.GetValue(offsetParam) + ";" + nextState;
					} else {
						nextPage = nextState;
					}
				} else if (rowCount == PageSize && this.baseType != HubSpotAddresses.Kind.bc || rowCount == batchSize && this.baseType == HubSpotAddresses.Kind.bc && ids.Size() > 0) {
					this.RemoveProcessedIds();
					for (int removed = 0; removed < (this.baseType == HubSpotAddresses.Kind.bc ? batchSize : 1) && timestamps.Size() > 0; removed++) {
						timestamps.RemoveAt(0);
					}
					this.nextPage = "IdList=" + JoinFrom(0, ids) + (timestamps.Size() > 0 ? ";TimestampList=" + JoinFrom(0, timestamps) : "");
				}
			}
			if (!ax.LZ(this.nextPage)) {
				// Written on each row once nextPage is set, so the last value pushed carries the
				// continuation.
				context.SetOutput("rows@next", this.nextPage);
			}
			if (this.tableType == HubSpotAddresses.Kind.cmd) {
				ProcessHistory(row);
			}
			context.PushItem();
		}
		protected internal wQJ<string, string> cmz = new wQJ<string, string>();
		private void ProcessHistory(HubSpotScriptItem row) {
			if (cmy == null) {
				cmy = new wQJ<string, string>();
				for (int index = 0; index < request.GetValueCount("staticxpaths"); index++) {
					string name = request.GetValueAt("staticnames", index);
					string xpath = request.GetValueAt("staticxpaths", index);
					xpath = ax.Ux(xpath, "/json/*/", "");
					cmy.V(name.ToLower(), xpath.ToLower());
				}
				gg.YJ(columnIndexes, cmy);
			}
			HubSpotReadHelpers.MapHistoryPropertyName(row, cmz);
		}
		/// <summary>
		/// Removes as many IDs as BuildUrl used: one for single-record kinds, up to batchSize for
		/// bc.
		/// </summary>
		private void RemoveProcessedIds() {
			if (this.baseType != HubSpotAddresses.Kind.bc) {
				ids.RemoveAt(0);
			} else {
				for (int removed = 0; removed < batchSize && ids.Size() > 0; removed++) {
					ids.RemoveAt(0);
				}
			}
		}
		public void ch() {
			// Reset so the first row of this request is counted (see fv).
			counted = false;
			if (mode.Equals("getids")) {
				HubSpotScriptItem[] results = context.SendRequestForRows(new HubSpotPlainRequestOperation(), request, context.GetInputItem());
				HubSpotScriptItem[] items = results;
				int position = 0;
				while (position < items.Length) {
					HubSpotScriptItem item = items[position];
					long updated = ax.fV(item.GetValue("lastUpdatedTime"), -1);
					// With a since value, the first item that fails the comparison ends ID
					// collection, including any later pages; an operator other than > or >= ends
					// it at the first item.
					if (minUpdatedTime > 0) {
						if ((comparison == ComparisonType.BIGGER && updated > minUpdatedTime) || (comparison == ComparisonType.BIGGER_EQUAL && updated >= minUpdatedTime)) {
							ids.Add(item.GetValue(idColumn));
							timestamps.Add(updated + "");
							rowCount++;
						} else {
							moreIds = false;
							break;
						}
					} else {
						ids.Add(item.GetValue(idColumn));
						// Without filtering, a timestamp is kept only when the item has one, so
						// timestamps can be shorter than ids.
						if (updated != -1) {
							timestamps.Add(updated + "");
						}
						rowCount++;
					}
					position++;
				}
				string hasMore = "";
				if (results.Length > 0) {
					hasMore = results[results.Length - 1].GetValue("has-more");
					if (ax.LZ(hasMore)) {
						hasMore = results[results.Length - 1].GetValue("hasmore");
					}
				}
				// Collection stops on an empty page, a missing or false has-more flag, or once the
				// limit is reached.
				if (results.Length == 0 || ax.LZ(hasMore) || JavaStrings.EqualsIgnoreCase(hasMore, "false") || (limit > 0 && rowCount >= limit)) {
					moreIds = false;
				} else {
					string offset = results[results.Length - 1].GetValue("offset");
					if (!ax.LZ(offset)) {
						request.SetValueAt("paramnames", offsetParam, paramIndex);
						request.SetValueAt("paramvalues", offset, paramIndex);
						if (countValue != -1 && countParamIndex != -1) {
							// Example: limit 120 after a first page of 100 asks for only 20 next;
							// with no limit, remaining is negative and the page size is unchanged.
							int remaining = limit - rowCount;
							if (remaining > 0 && remaining < countValue) {
								countValue = remaining;
							}
							request.SetValueAt("paramnames", countParam, countParamIndex);
							request.SetValueAt("paramvalues", countValue + "", countParamIndex);
						}
					} else {
						moreIds = false;
					}
				}
			} else if (mode.Equals("getbyid")) {
				request.SetValue("url", BuildUrl(baseType, ids));
				string countName = HubSpotAddresses.PageSizeParameter(baseType);
				if (!ax.LZ(countName)) {
					int count = HubSpotAddresses.PageSize(baseType);
					// paramnames was cleared in Read, so slot 0 holds the record endpoint's page
					// size.
					request.SetValueAt("paramnames", countName, 0);
					request.SetValueAt("paramvalues", count + "", 0);
				}
				if (this.tableType == HubSpotAddresses.Kind.cmd) {
					// History reads request each property's value and history.
					request.SetValue("setusesink", "true");
					request.SetValue("paramnames#", "propertyMode");
					request.SetValue("paramvalues#", "value_and_history");
				}
				context.SendRequest(new HubSpotPlainRequestOperation(), request, this);
			}
		}
		public JavaStyleList<HubSpotScriptItem> ca() {
			return null;
		}
		private HubSpotOperationContext context = null;
		private HubSpotScriptItem request = null;
		protected internal wQJ<string, string> cmy = null;
		/// <summary>
		/// countValue and countParamIndex stay -1 when the listing has no page-size parameter,
		/// which keeps ch from rewriting it.
		/// </summary>
		private int countValue = -1;
		private int countParamIndex = -1;
		private ComparisonType comparison;
		private string countParam;
		/// <summary>
		/// "getids" during the listing phase and "getbyid" during record fetches; ch does nothing
		/// for any other value.
		/// </summary>
		private string mode = "";
	}
}
