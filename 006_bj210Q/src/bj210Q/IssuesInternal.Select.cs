/*
 * Reads Issues and the tables nested inside issues, and issues extra requests when a list is cut
 * short. BC gets the connection cache, runs BS to configure the JqlQueryBuilder, and passes
 * control to Context.VY with this object. SH looks at reply rows and queues page tokens through
 * chc.VL. These are either later offsets or offset:IssueId:id tokens for issues whose embedded
 * list was truncated. Su filters rows and pushes the rest. The cache links the passes: each
 * IssueId token is stored with a ParentIssueFields snapshot, and a run started with that token in
 * G restores the snapshot so sub-query rows get their parent issue columns.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class SelectOperation : SelectOperationBase
	{
		private bool isSearch=false;
		private bool isWorklogs=false;
		private string repeatElement = null;
		/// <summary>
		/// Parent issue columns restored for a run started from an IssueId token. It stays null
		/// otherwise, and Su then never applies carry-over.
		/// </summary>
		private ParentIssueFields carryOver;
		private ConnectionMemory cache;
		private LookupMap<string, TableOperation.KG> customFieldTypes= new LookupMap<string, TableOperation.KG> ();
		private bool alternatePaging=false;
		/// <summary>
		/// IssueId of the previous search row. QueueIssuePages uses it so that an issue spread over
		/// consecutive rows queues only one sub-query token.
		/// </summary>
		private string lastIssueId="";
		/// <summary>
		/// Id of the previous row, used to drop consecutive duplicate Worklogs rows.
		/// </summary>
		private string lastId="";
		private bool isIssueSubQuery=false;

		public override void BC ()
		{
			this.cache = kDq.X (this.Context);
			this.BS ();
			this.Context.SetObject ("OpSettings", this.Request);
			this.Context.VY ((IOperationStep)this.Handler, this.Settings, (nk)this, (ValueRow)null);
		}

		protected internal override void BS ()
		{
			this.repeatElement = this.Settings.GetValue ("RepeatElement");
			this.isWorklogs = Vo.ao (base.TableName, "Worklogs");
			this.isSearch = (Vo.ToBool (this.Settings.GetValue ("IsSearch"), false) || Vo.ToBool (((TableOperation)(object)this).A.GetExtraInfo ("other:IsIssues"), false));
			bool skip=Vo.IsNullOrEmpty (base.G);
			string[] parts;
			if (!skip) {
				this.carryOver = (ParentIssueFields)kDq.P (this.cache, base.G);
				this.cache.eS (base.G);
				// A token such as 50:IssueId:10001 splits into three parts and turns this run into
				// a sub-query for that issue. G is reset to 50 and the statement becomes SELECT *
				// FROM <table> WHERE IssueId='10001'. Any other token keeps G and the already
				// parsed statement.
				parts = Vo.SplitExact (base.G, ":");
				skip=(parts.Length != 3 || !Vo.ao (parts [1], "IssueId"));
				if (!skip) {
					this.isIssueSubQuery = true;
					// isSearch is forced off for the sub-query, and this value is then handed to
					// the builder through Lh below.
					this.isSearch = false;
					base.G = parts [0];
					QueryBuilder query = this.Builder;
					string[] sqlParts = new string[5];
					sqlParts [0] = "SELECT * FROM ";
					sqlParts [1] = base.TableName;
					sqlParts [2] = " WHERE IssueId='";
					// Single quotes in the id are doubled so the id stays inside one SQL string
					// literal.
					sqlParts [3] = parts [2].Replace ("'", "''");
					sqlParts [4] = "'";
					query.SetStatement (EvdeFen.Sql.SqlParser.Parse (string.Concat (sqlParts)).GetStatement ());
				}
			}
			((JqlQueryBuilder)(object)this.Builder).LW (Vo.ToBool (Connection.GetConnectionProperty ("IncludeCustomFields"), false));
			((JqlQueryBuilder)(object)this.Builder).Lh (this.isSearch);
			((JqlQueryBuilder)(object)this.Builder).LC (Vo.ToBool (((TableOperation)(object)this).A.GetExtraInfo ("other:IsIssues"), false));
			// A JiraTableCode setting, when present, replaces the builder's table before base.BS
			// runs.
			skip=Vo.IsNullOrEmpty (this.Settings.GetValue ("JiraTableCode"));
			if (!skip) {
				this.Builder.SetTable (this.Settings.GetValue ("JiraTableCode"));
			}
			base.BS ();
		}

		public override void BB ()
		{
			this.Url = this.BaseUrl + this.Builder.GetPath ();
			// isSearch and alternatePaging are read back from the builder here, so its view of the
			// query decides RepeatPath and everything after it.
			this.isSearch = ((JqlQueryBuilder)(object)this.Builder).W ();
			this.alternatePaging = ((JqlQueryBuilder)(object)this.Builder).a ();
			this.RepeatPath = this.P (this.alternatePaging, this.isSearch, ((JqlQueryBuilder)(object)this.Builder).C);
			bool skip=!((JqlQueryBuilder)(object)this.Builder).f ();
			if (!skip) {
				this.Method = "post";
				this.Settings.SetValue ("postdata", ((JqlQueryBuilder)(object)this.Builder).n ());
			}
			this.Request.t ("/json/issues/changelog/histories/items");
			this.Request.t ("/json/values/items");
			// Custom field types are collected against the sub-path for search replies and against
			// the repeat path otherwise. Only Issues publishes them to the context as
			// CustomFieldsType.
			this.v (this.customFieldTypes, this.isSearch ? this.Settings.GetValue ("subrepeatelement") : this.RepeatPath);
			skip=!Vo.ao(base.TableName, "Issues");
			if (!skip) {
				this.Context.SetObject ("CustomFieldsType", this.customFieldTypes);
			}
		}

		public override void SH (ValueRow row)
		{
			// Paging is handled only when A equals 1, while issue fan-out runs on every search
			// row.
			bool skip=!(this.A == 1);
			if (!skip) {
				this.HandlePaging (row);
			}
			skip=!this.isSearch;
			if (!skip) {
				this.QueueIssuePages (row);
			}
		}

		public override void Su (ValueRow row)
		{
			bool skip;
			skip = this.ShouldSkip (row);
			if (!skip) {
				// Carry-over is applied only when the row lacks IssueCreatedDate, so rows that
				// already carry their parent columns keep them.
				skip = (this.carryOver == null || !Vo.IsNullOrEmpty (row.GetValue ("IssueCreatedDate")));
				if (!skip) {
					this.ApplyCarryOver (row);
				}
				this.Context.GetOutput ().Cd (true);
				this.Context.GetOutput ().CZ (row.GetNames ());
				this.Context.GetOutput ().Bo (row.GetValues ());
				this.Context.PushRow ();
			}
		}

		private void HandlePaging (ValueRow row)
		{
			// Worked example: offset 0, C of 50 from __maxresults, and __total of 120. Tokens 50
			// and 100 are queued at once and FirstLayerPaginationConsumed is set, so later pages
			// queue nothing more. In an IssueId sub-query the tokens read 50:IssueId:<id>, and
			// each stores the parent snapshot with Consumed set to true, which stops that issue's
			// later pages from fanning out again.
			base.C = Vo.ToInt (row.GetValue ("__maxresults"), base.C);
			int total = Vo.ToInt (row.GetValue ("__total"), base.C);
			// A missing __isLast counts as the last page.
			bool isLast=Vo.ToBool(row.GetValueAt("__isLast", 0), true);
			bool hasPaging = (row.GetValue ("__startat") != null && row.GetValue ("__maxresults") != null && row.GetValue ("__total") != null);
			int offset=int.Parse (this.T);
			bool consumed=this.isIssueSubQuery ? this.carryOver.Consumed : Vo.ToBool ((string)kDq.P (this.cache, "FirstLayerPaginationConsumed"), false);
			string pageToken;
			bool skip=consumed;
			if (!skip) {
				skip=(!hasPaging || !(offset+base.C < total));
				if (!skip) {
					while (offset+base.C < total) {
						offset += base.C;
						pageToken = Vo.FormatInt (offset);
						skip = !this.isIssueSubQuery;
						if (!skip) {
							pageToken = pageToken + ":IssueId:" + this.carryOver.IssueId;
							this.carryOver.Consumed = true;
							kDq.n (this.cache, pageToken, (object)this.carryOver);
						}
						this.chc.VL (pageToken);
					}
					kDq.n (this.cache, "FirstLayerPaginationConsumed", (object)"true");
				} else {
					// When paging fields are missing or the total has been reached, one next
					// offset is still queued if the reply says it is not the last page. It is also
					// queued for Users when no paging fields are present and alternate paging is
					// off.
					skip=(isLast && (hasPaging || !Vo.ao(base.TableName, "Users") || this.alternatePaging));
					if (!skip) {
						this.chc.VL (Vo.FormatInt(offset+base.C));
					}
				}
			}
		}

		private void QueueIssuePages (ValueRow row)
		{
			string issueId = row.GetValue ("IssueId");
			int tableTotal=Vo.ToInt(row.GetValue("tableTotal"), 0);
			int tableMax=Vo.ToInt(row.GetValue("tableMax"), 0);
			string pageToken;
			// Example: a tableTotal of 45 against a tableMax of 20 means the embedded list was
			// truncated, so token 0:IssueId:<id> is queued with a snapshot of this row. A total no
			// larger than the max queues nothing.
			bool skip=(tableTotal<=tableMax || Vo.ao(issueId, this.lastIssueId));
			if (!skip) {
				pageToken = "0:IssueId:" + issueId;
				kDq.n (this.cache, pageToken, (object)new ParentIssueFields (row));
				this.chc.VL (pageToken);
			}
			this.lastIssueId = issueId;
		}

		private bool ShouldSkip (ValueRow row)
		{
			bool skip=false;
			bool noRepeatElement=this.repeatElement == null;
			if (!noRepeatElement) {
				skip = (row.GetValue (this.repeatElement) == null);
			}
			int tableTotal = Vo.ToInt (row.GetValue ("tableTotal"), 0);
			int tableMax=Vo.ToInt(row.GetValue("tableMax"), 0);
			// A row is dropped when its repeat element column is null or when it comes from a
			// truncated embedded list, which the queued sub-query covers instead. A Worklogs row
			// is also dropped when its Id repeats the previous row's Id.
			skip = (skip || tableTotal > tableMax);
			string id = row.GetValue ("Id");
			skip = (skip || (isWorklogs && Vo.ao (this.lastId, id)));
			// lastId is updated for every row, whether skipped or not, so only directly
			// consecutive duplicates are caught.
			this.lastId = id;
			bool result = skip;
			return result;
		}

		private void ApplyCarryOver (ValueRow row)
		{
			row.SetValue ("IssueId", this.carryOver.IssueId);
			row.SetValue ("IssueKey", this.carryOver.IssueKey);
			row.SetValue ("IssueCreatedDate", this.carryOver.IssueCreatedDate);
			row.SetValue ("IssueUpdatedDate", this.carryOver.IssueUpdatedDate);
			row.SetValue ("ProjectId", this.carryOver.ProjectId);
			row.SetValue ("ProjectName", this.carryOver.ProjectName);
		}
	}
}
