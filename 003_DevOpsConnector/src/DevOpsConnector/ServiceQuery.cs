/*
 * Turns a parsed SQL statement into the REST request URI for one table. Execute picks the
 * endpoints from the table's other:get, other:insert, other:update or other:delete extra info. For
 * SELECT, AddSelectParameters adds paging, scope, api-version and required-filter conditions
 * through F.c; then the URI is built and a doubled '?' is repaired. AddFilter and AddOrderBy add
 * their conditions the same way. GetApiVersion tests which keys are already present, so its result
 * depends on the filters that exist when it is called.
 */
using EvdeFen.Sql;
using System;
using System.Diagnostics.CodeAnalysis;

using EvdeFen;
using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	// custom class to retrieve URL and method for every operation
	internal class ServiceQuery : QueryBuilder {
		/// <summary>
		/// Path fragment returned by GetProjectIdFilter and spliced into URLs by the insert and
		/// delete handlers; it is set only through SetProjectIdFilter.
		/// </summary>
		private string projectIdFilter;
		/// <summary>
		/// Used for the projectId condition when the query gives none and the column's required
		/// extra info is true.
		/// </summary>
		private string projectIdValue;
		/// <summary>
		/// Used for the repositoryId condition of repository-level tables when the query gives
		/// none; it stays null if SetRepositoryIdValue is never called.
		/// </summary>
		private string repositoryIdValue;
		private string[] endpoints;

		// custom to get API version
		private string configuredApiVersion;

		/// <summary>
		/// Holds a URI-building failure from a SELECT so that it is reported through
		/// GetLastErrorMessage instead of being thrown.
		/// </summary>
		private Exception lastError;

		public override String Execute() {
			// SELECT may list several endpoints in other:get separated by ';'. Only a DELETE on
			// ReleaseDefinitions uses other:delete; every other statement uses other:insert if it
			// is an INSERT and other:update otherwise.
			if (V == EvdeFen.Sql.StatementType.SELECT) {
				endpoints = StringUtil.ye(r.GetExtraInfo("other:get"), ";");
				AddSelectParameters();
			} else if (StringUtil.yr(C, "ReleaseDefinitions") && V == EvdeFen.Sql.StatementType.DELETE) {
				endpoints = new[] { r.GetExtraInfo("other:delete") };
			} else {
				endpoints = V == EvdeFen.Sql.StatementType.INSERT ? new[] { r.GetExtraInfo("other:insert") } : new[] { r.GetExtraInfo("other:update") };
			}

			String uri = null;
			try {
				uri =  FixQueryString(QueryBuilder.D(F, endpoints, true, false, V == EvdeFen.Sql.StatementType.SELECT, false));
			} catch (DataAccessException e) {
				// For SELECT the error is stored and the method returns a null uri; for any other
				// statement the error is rethrown.
				if (V == EvdeFen.Sql.StatementType.SELECT) {
					lastError = e;
				}  else {
					throw e;
				}
			}

			return uri;
		}

		void AddSelectParameters() {
			string topKey = "$top";
			string skipKey = "$skip";
			// These three tables take top and skip without the $ prefix.
			if (StringUtil.yr(C, "CommitChanges") || StringUtil.yr(C, "ReleaseApprovals") || StringUtil.yr(C, "Users")) {
				topKey = "top";
				skipKey = "skip";
			}

			// Offset-capable tables get both the top and skip conditions, token-paged tables get
			// only top, and a table with neither flag gets no paging condition.
			if (StringUtil.yc(r.GetExtraInfo("other:supportsOffset"), false)) {
				F.c(topKey, new ColumnCondition(topKey, StringUtil.Tz(cxs), EvdeFen.Sql.ComparisonType.EQUAL, new EvdeFen.Sql.ColumnInfo(C, C, topKey, topKey, 12, 2000)));
				F.c((skipKey), new ColumnCondition(skipKey, cxr, EvdeFen.Sql.ComparisonType.EQUAL, new EvdeFen.Sql.ColumnInfo(C, C, skipKey, skipKey, 12, 2000)));
			} else {
				if (StringUtil.yc(r.GetExtraInfo("other:supportsToken"), false)) {
					F.c(topKey, new ColumnCondition(topKey, StringUtil.Tz(cxs), EvdeFen.Sql.ComparisonType.EQUAL, new EvdeFen.Sql.ColumnInfo(C, C, topKey, topKey, 12, 2000)));
				}
			}

			// Add the ProjectId for tables that are not organization level
			if ((!StringUtil.yk(AzureDevOpsCommand.OrganizationEntities, (C)))) {
				// Added only when the query did not filter on projectId itself and the projectId
				// column is marked required; the value comes from SetProjectIdValue.
				var projectId = H.P("projectId");
				if (!F.ContainsKey("projectId") && (StringUtil.yc(projectId.GetExtraInfo("required"), false))) {
					F.c("projectId", new ColumnCondition("projectId", projectIdValue, EvdeFen.Sql.ComparisonType.EQUAL, projectId));
				}
			}

			// check if repositoryId is specified for repository level tables
			if (StringUtil.yk(AzureDevOpsCommand.RepositoryEntities, C)) {
				var repositoryId = H.P("repositoryId");
				if (!F.ContainsKey("repositoryId")) {
					F.c("repositoryId", new ColumnCondition("repositoryId", repositoryIdValue, EvdeFen.Sql.ComparisonType.EQUAL, repositoryId));
				}
			}

			// WorkItemsHistory is sent without an api-version parameter.
			if (!StringUtil.yr(C, "WorkItemsHistory")) {
				var apiVersion = GetApiVersion();
				F.c("api-version", new ColumnCondition("api-version", apiVersion, EvdeFen.Sql.ComparisonType.EQUAL, null));
			}

			// Without an ids condition these tables fail with a 400 that names the Id column,
			// before any request is sent.
			if ((StringUtil.yr(C, "WorkItems") || StringUtil.yr(C, "WorkItemsFields")) && (!F.ContainsKey("ids"))) {
				throw ErrorMessages.Create("400", StringUtil.GI("Column {0} is required to retrieve the results from {1} table", new[] { "Id", this.C }));
			}

			if (StringUtil.yr(C, "BuildWorkItems")) {
				// BuildWorkItems needs at least one of buildId, fromBuildId or toBuildId.
				if (!F.ContainsKey("buildId") && (!F.ContainsKey("fromBuildId") && (!F.ContainsKey("toBuildId")))) {
					throw ErrorMessages.Create("400", StringUtil.GI("Column {0} is required to retrieve the results from {1} table", new[] { "BuildId", this.C }));
				}

				// When both ends of a build range are given, only the first endpoint is kept, so
				// the range is served by one request.
				if ((F.ContainsKey("fromBuildId")) & (F.ContainsKey("toBuildId"))) {
					endpoints = new[] { endpoints[0] };
				}
			}
		}
		
		// Check whether a key column is filtered by equality
		public bool HasKeyFilter() {
			// Returns true at the first condition marked as a key and compared with EQUAL; it
			// returns false when no condition qualifies or none exist.
			var enumerator = F.E();
			while (enumerator.Ur()) {
				if (F.P(enumerator.UY().ToString()).w() != null && F.P(enumerator.UY().ToString()).w().GetIsKey() && F.P(enumerator.UY().ToString()).d() == EvdeFen.Sql.ComparisonType.EQUAL) {
					return true;
				}
			}
			return false;
		}

		public String GetLastErrorMessage() {
			return StringUtil.LD(lastError);
		}

		public override bool AddFilter(EvdeFen.Sql.ComparisonType comparisonType, ColumnDescriptor column, ColumnDescriptor valueColumn, bool boolean) {
			bool filtered = true;
			// A filter is taken only when the column is marked other:filterable and
			// ColumnLister.Qn accepts the comparison for its other:supportedoperators. Otherwise
			// false is returned and nothing is added.
			if (!StringUtil.yc(column.columnInfo.GetExtraInfo("other:filterable"), false) || !ColumnLister.Qn(column.columnInfo.GetExtraInfo("other:supportedoperators"), comparisonType)) {
				filtered = false;
			} else {
				EvdeFen.Sql.ColumnInfo columnInfo = column.columnInfo;
				string value = valueColumn.name;

				// The parameter name comes from other:filtername, falling back to
				// other:internalname.
				string columnName = StringUtil.QL(columnInfo.GetExtraInfo("other:filtername")) ? columnInfo.GetExtraInfo("other:internalname") : columnInfo.GetExtraInfo("other:filtername");
				// Values of data type 6 are reformatted to the yyyy-MM-ddTHH:mm:ss pattern before
				// being sent.
				if (columnInfo.GetDataType() == 6) {
					value = IntervalValue.O(value, false, true).B().VA("yyyy-MM-dd'T'HH:mm:ss");
				}
				String[] columns = StringUtil.ye(columnName, ";");
				// A filtername such as name1:op1,op2;name2:op3 gives one parameter per operator
				// set. FindFilterName picks the name whose operators include the comparison, and
				// the value is sent as a plain EQUAL condition.
				if (columns.Length > 1) {
					columnName = this.FindFilterName(comparisonType, columns);
					F.c(columnName, new ColumnCondition(columnName, value, EvdeFen.Sql.ComparisonType.EQUAL, columnInfo));
					return filtered;
				}

				// IN values are joined into one parameter, so 1, 2, 3 is sent as 1,2,3. The
				// condition carries no column info.
				if (comparisonType == EvdeFen.Sql.ComparisonType.IN) {
					SqlTextBuilder movDoc = new SqlTextBuilder();
					string docCat = "";
					ItemEnumerator<string> enumerator = valueColumn.names.GetIterator();
					try {
						while (enumerator.MoveNext()) {
							docCat = enumerator.Current;
							movDoc.Uj(docCat).Uj(',');
						}
					} finally {
						IDisposable disposable = (enumerator as IDisposable);
						if (disposable != null) {
							disposable.Dispose();
						}
					}
					
					movDoc.a((movDoc.L()-1));
					value = movDoc.ToString();
					F.c(columnName, new ColumnCondition(columnName, value, EvdeFen.Sql.ComparisonType.EQUAL, null));
				} else {
					F.c(columnName, new ColumnCondition(columnName, value, EvdeFen.Sql.ComparisonType.EQUAL, columnInfo));
				}
			}
			return filtered;
		}

		/// <summary>
		/// Returns the part before ':' of the first entry whose comma-separated operators convert
		/// to the given comparison, or an empty string when none does.
		/// </summary>
		private string FindFilterName(EvdeFen.Sql.ComparisonType comparison, String[] columns) {
			foreach (var result in columns) {
				var filterValues = StringUtil.ye(result, ":");
				var values = StringUtil.ye(filterValues[1], ",");
				foreach (var value in values) {
					if (ColumnLister.dX(value) == comparison) {
						return filterValues[0];
					}
				}
			}
			return "";
		}

		public override bool AddOrderBy(EvdeFen.Sql.SqlOrderSpec order) {
			bool ordered = false;
			String orderDirection;
			EvdeFen.Sql.ColumnInfo orderColumn = H.P(order.GetResolvedColumnName());
			// Only columns with other:orderby are ordered by the service. Example: internal name
			// createdDate with descending order gives queryOrder createdDateDescending.
			if (!StringUtil.QL(orderColumn.GetExtraInfo("other:orderby"))) {
				orderDirection = order.GetOrder() == EvdeFen.Sql.OrderSpec.ASC ? "Ascending" : "Descending";
				F.c("queryOrder", new ColumnCondition("queryOrder", orderColumn.GetExtraInfo("other:internalname") + orderDirection, EvdeFen.Sql.ComparisonType.EQUAL, null));
				ordered = true;
			}
			return ordered;
		}

		public void SetProjectIdFilter(String v) {
			this.projectIdFilter = v;
		}

		public String GetProjectIdFilter() {
			return this.projectIdFilter;
		}

		/// <summary>
		/// This value and the repository value are read while Execute runs for a SELECT, so they
		/// must be set before that call.
		/// </summary>
		public void SetProjectIdValue(String v) {
			this.projectIdValue = v;
		}

		public String GetProjectIdValue() {
			return this.projectIdValue;
		}

		public void SetRepositoryIdValue(String v) {
			this.repositoryIdValue = v;
		}

		// Replace a second '?' in the URL with '&'
		private String FixQueryString(string uri) {
			// Example: a?b=1?c=2 splits into three pieces, so the second '?' becomes '&', giving
			// a?b=1&c=2. A URI with one '?' or none is returned unchanged.
			if (StringUtil.ye(uri, "?").Length > 2) {
				var updatedValue = new SqlTextBuilder(uri);
				int location = uri.IndexOf('?', uri.IndexOf('?') + 1);
				updatedValue.G(location, '&');
				return updatedValue.ToString();
			} else {
				return uri;
			}
		}

		public String GetApiVersion() {
			var apiVersion = configuredApiVersion;
			// 6.0 is used when no version has been configured.
			if (StringUtil.QL(apiVersion)) {
				apiVersion = "6.0";
			}
			if ((StringUtil.yr(C, "AuditLogEntries") || StringUtil.yr(C, "BacklogColumnFields") || StringUtil.yr(C, "BacklogPanelFields") || StringUtil.yr(C, "Backlogs") || StringUtil.yr(C, "BacklogWorkItems") || StringUtil.yr(C, "DeploymentGroupMachines") || StringUtil.yr(C, "DeploymentGroups") || StringUtil.yr(C, "FeedPermissions") || StringUtil.yr(C, "Feeds") || StringUtil.yr(C, "FeedUpstreamSources") || StringUtil.yr(C, "FeedViews") || StringUtil.yr(C, "IterationWorkItems") || StringUtil.yr(C, "ProjectProperties") || StringUtil.yr(C, "PullRequestAttachments") || StringUtil.yr(C, "TaskGroupInputs") || StringUtil.yr(C, "TaskGroups") || StringUtil.yr(C, "TaskGroupSourceDefinitions") || StringUtil.yr(C, "Tasks") || StringUtil.yr(C, "TestAttachments") || StringUtil.yr(C, "TestConfigurations") || StringUtil.yr(C, "TestPlans") || StringUtil.yr(C, "TestSessions") || StringUtil.yr(C, "TestVariables") || StringUtil.yr(C, "VariableGroups"))) {
				// Example: with the default version these tables get 6.0-preview.1.
				return apiVersion + "-preview.1";
			} else if (StringUtil.oK(C, "Backlog_", true)) {
				// Backlog_ tables drop the preview suffix once an ids condition exists.
				if (F.ContainsKey("ids")) {
					return apiVersion;
				} else {
					return apiVersion + "-preview.1";
				}
			} else if (StringUtil.yr(C, "Dashboards") || StringUtil.yr(C, "TestCasePointAssignments") || StringUtil.yr(C, "TestCases") || StringUtil.yr(C, "Users")) {
				return apiVersion + "-preview.2";
			} else if (StringUtil.yr(C, "TestSuites") && F.ContainsKey("projectId") && F.ContainsKey("planId")) {
				return apiVersion + "-preview.1";
			} else if (StringUtil.yr( C, "Teams") && !F.ContainsKey("projectId")) {
				return apiVersion + "-preview.3";
			} else if (StringUtil.yr(C, "BuildWorkItems") && !F.ContainsKey("buildId")) {
				return apiVersion + "-preview.2";
			} else {
				return apiVersion;
			}
		}

		public void SetApiVersion(string value) {
			this.configuredApiVersion = value;
		}
	}
}
