/*
 * Turns a parsed SQL statement into a request for a remote REST API. For SELECT it picks an
 * endpoint kind, builds the request path and query string, and tracks whether every WHERE
 * criterion was pushed into that request. For UPDATE and DELETE it only collects equality filters.
 * Callers set the statement, statement type, table columns and options through the Set methods,
 * call Build, then read the getters. BuildSelectPath runs ResolveColumns, then AddCriteria over
 * the WHERE tree, then SetDefaultEndpoint as a fallback; all of them share the endpoint, flag and
 * list fields. serverSideFiltering starts true, AddCriteria and BuildSinceUrl only ever lower it,
 * and only the CRMAssociations path raises it again.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO.Compression;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using EvdeFen.Sql;
using Microsoft.Win32;

namespace dho210N
{
	/// <summary>
	/// Keeps all per-query results in instance fields. Build resets none of them, so lists and
	/// flags filled by earlier calls on the same instance stay in place.
	/// </summary>
	internal class HubSpotCriteriaBuilder
	{
		/// <summary>
		/// Dispatches on statementType, so SetStatement and SetStatementType must both be called
		/// first. A statement typed as SELECT is cast to SqlQueryStatement, and that cast fails for
		/// any other statement class. Statement types other than SELECT, UPDATE and DELETE do
		/// nothing.
		/// </summary>
		public virtual void Build()
		{
			if (statementType == StatementType.SELECT)
			{
				BuildSelectPath((SqlQueryStatement)statement);
			}
			else if (statementType == StatementType.UPDATE)
			{
				// UPDATE and DELETE share the same handling: no endpoint or path is built, and
				// only equality criteria reached through AND nodes end up in filterValues.
				CollectEqualityFilters(statement.GetCriteria());
			}
			else if (statementType == StatementType.DELETE)
			{
				CollectEqualityFilters(statement.GetCriteria());
			}
		}

		/// <summary>
		/// Walks the criteria tree depth-first. An AND node recurses into both sides; any other
		/// logical operator matches neither test, so equality criteria under an OR are never
		/// collected. A null expression also matches neither test and is ignored.
		/// </summary>
		private void CollectEqualityFilters(SqlExpression expression)
		{
			if (expression is SqlCondition && ((SqlCondition)expression).GetLogicOp() == SqlLogicalOperator.And)
			{
				CollectEqualityFilters(((SqlCondition)expression).GetLeft());
				CollectEqualityFilters(((SqlCondition)expression).GetRight());
			}

			if (expression is SqlCriteria && ((SqlCriteria)expression).GetOperator() == ComparisonType.EQUAL)
			{
				// Fresh operands are passed to gg.o together with tableInfo, the operator and the
				// "other:internalname" key, and they are read only when gg.o returns true.
				ComparisonOperand column = new ComparisonOperand();
				ComparisonOperand value = new ComparisonOperand();

				if (gg.o((SqlCriteria)expression, column, value, tableInfo, ((SqlCriteria)expression).GetOperator(), "other:internalname"))
				{
					// The key is column.l lowercased, the same casing AddCriteria uses for its
					// filterValues keys.
					filterValues.E(column.l.ToLower(), value.fG());
				}
			}
		}

		/// <summary>
		/// The order of steps matters. ResolveColumns fills requiredFilters and selectedColumns
		/// first, AddCriteria removes each required column it manages to push down, and only after
		/// that are the leftovers reported. path is local; its final text is copied to requestPath
		/// at the end.
		/// </summary>
		public void BuildSelectPath(SqlQueryStatement query)
		{
			TextBuilder path = new TextBuilder();
			String tableName = query.GetTableName();

			ResolveColumns(query);

			if (query.GetCriteria() != null)
			{
				// With no WHERE clause this is skipped, serverSideFiltering stays true and the
				// endpoint comes from SetDefaultEndpoint alone. The new map is shared by the whole
				// recursive walk; EmailCampaignEvents uses it to pair Id with CreatedAt and to
				// drop repeated parameters.
				AddCriteria(query, path, (SqlExpression)query.GetCriteria(), new wQJ<string, string>());
			}

			// If the table is CrmAssociations, AND filters for FromObjectId and DefinitionId are specifed in the WHERE clause,
			// form the path 'objects.fromObjectId.associations.definitionId.
			if (JavaStrings.EqualsIgnoreCase(tableName, "CRMAssociations"))
			{
				// AddCriteria stores FromObjectId at index 0 and DefinitionId at index 1,
				// whichever order they appear in the WHERE clause. Exactly two entries are needed
				// for the two placeholders in associationPathFormat. Example: DefinitionId = 4 AND
				// FromObjectId = 12 gives Get(0) = 12 and Get(1) = 4.
				if (associationIds.Size() == 2)
				{
					path.va(string.Format(associationPathFormat, ax.dQ(associationIds.Get(0)), ax.dQ(associationIds.Get(1))));
					// This is the only statement that sets serverSideFiltering to true after
					// construction. It overrides the false that AddCriteria set, because
					// association criteria write nothing to the path when they are read.
					serverSideFiltering = true;
				}
				else
				{
					throw HubSpotErrors.D("500", "To query CrmAssocications table, FromObjectId AND DefinitionId are required in Where clause.");
				}
			}
			else if (JavaStrings.EqualsIgnoreCase(tableName, "CrmAssociations"))
			{
				throw HubSpotErrors.D("500", "To query CrmAssocications table, " +
						"FromObjectId AND DefinitionId are required in Where clause.");
			}

			// This acts only when no criterion chose an endpoint. Otherwise path already holds a
			// criterion-specific address and is left as it is.
			SetDefaultEndpoint(query.GetTableName(), path);

			// Required filters
			if (requiredFilters.Size() > 0)
			{
				// Any column flagged by "other:requiredselect" that no pushed-down criterion
				// removed is reported here. The names are joined with ", ", so leftovers A and B
				// produce "Please specify 'A, B'."
				String names = "";
				foreach (String filterName in requiredFilters)
				{
					if (!ax.LZ(names))
					{
						names += ", ";
					}
					names += filterName;
				}
				throw HubSpotErrors.D("500", "There are required filters for this table. Please specify '{0}'.", names);
			}

			// The date range is added after the criteria, so StartDate or EndDate parameters
			// already pushed into the path are seen by AddDateRange's text checks and are not
			// added twice.
			if (ax.fc(query.GetTableName(), "Tasks"))
			{
				AddDateRange(path);
			}

			// When ax.LZ holds for the path text, endpoint is reset to None. The reset is needed
			// because SetDefaultEndpoint ignores every other endpoint value. A case like
			// EmailCampaignEvents with only an Id criterion sets an endpoint without writing any
			// address.
			if (ax.LZ(path.ToString()))
			{
				endpoint = HubSpotAddresses.Kind.None;
				SetDefaultEndpoint(query.GetTableName(), path);
			}

			// requestPath is assigned only here, so GetRequestPath returns "" after an UPDATE or
			// DELETE build.
			requestPath = path.ToString();
		}

		/// <summary>
		/// Filled only by VID IN criteria on the ContactPropertiesHistory and DealPropertiesHistory
		/// batch endpoints, in list order, alongside the vid parameters written to the path.
		/// </summary>
		public JavaStyleList<String> GetHistoryIds()
		{
			return historyIds;
		}
		/// <summary>
		/// Filled only by ContactPropertiesHistory PropertyName criteria: = and IN add names here,
		/// while &lt;&gt; and NOT IN add them to excludedProperties.
		/// </summary>
		public JavaStyleList<String> GetIncludedProperties()
		{
			return includedProperties;
		}
		public JavaStyleList<String> GetExcludedProperties()
		{
			return excludedProperties;
		}

		public String GetRequestPath()
		{
			return requestPath;
		}
		/// <summary>
		/// Holds the value of a VID &gt; n criterion on Contacts or ContactListMemberships, or ""
		/// otherwise. Such a criterion writes nothing to the path, so it also lowers
		/// serverSideFiltering.
		/// </summary>
		public String GetVidOffset()
		{
			return vidOffset;
		}
		/// <summary>
		/// Meaningful after a SELECT Build. It stays true only while every criterion changed the
		/// path and matched exactly, or when the CRMAssociations path sets it.
		/// </summary>
		public bool IsServerSideFiltering()
		{
			return serverSideFiltering;
		}
		public bool NeedsListMemberships()
		{
			return needsListMemberships;
		}
		public bool NeedsFullRecords()
		{
			return needsFullRecords;
		}
		/// <summary>
		/// Stays -1 unless an EmailCampaigns LastUpdatedTime &gt; or &gt;= criterion parses. In
		/// that case it holds ParsedDateTime.H(value).jE().
		/// </summary>
		public long GetLastUpdatedTime()
		{
			return lastUpdatedTime;
		}
		public HubSpotAddresses.Kind GetEndpoint()
		{
			return endpoint;
		}
		public JavaStyleList<ColumnInfo> GetSelectedColumns()
		{
			return selectedColumns;
		}
		/// <summary>
		/// A null argument keeps the previous table. ResolveColumns and ResolveColumn call methods
		/// on tableInfo, so a non-null table must be set before a SELECT Build.
		/// </summary>
		public void SetTableColumns(TableColumns info)
		{
			if (info != null)
			{
				tableInfo = info;
			}
		}

		/// <summary>
		/// Decides which columns are returned and which ones must be filtered on. Both branches
		/// scan every table column for the required flag, so a narrow select list does not escape
		/// the requirement.
		/// </summary>
		private void ResolveColumns(SqlQueryStatement query)
		{
			JavaStyleList<String> seenNames = new JavaStyleList<String>();
			bool allColumns = false;

			// SELECT * and a wildcard anywhere in the list both mean every table column. Either
			// one also sets needsFullRecords.
			if (query.IsAsteriskQuery())
			{
				allColumns = true;
				needsFullRecords = true;
			}
			else
			{
				foreach (SqlColumn column in query.GetColumns())
				{
					if (column is SqlWildcardColumn)
					{
						allColumns = true;
						needsFullRecords = true;
						// The loop stops at the first wildcard. Columns added before it are
						// discarded when selectedColumns is cleared below.
						break;
					}
					else if (column is SqlGeneralColumn)
					{
						AddColumn(query, (SqlGeneralColumn)column, seenNames, selectedColumns);
					}
					else if (column is SqlFormulaColumn)
					{
						AddFormulaColumns(query, (SqlFormulaColumn)column, seenNames, selectedColumns);
					}
				}
			}

			if (allColumns)
			{
				// A full select on Contacts or ContactsInList also needs list memberships, unless
				// SetListMembershipsEnabled(false) turned that off.
				bool isContactTable = ax.fc(query.GetTableName(), "Contacts") || ax.fc(query.GetTableName(), "ContactsInList");

				if (isContactTable && listMembershipsEnabled)
				{
					needsListMemberships = true;
				}

				// Clearing first drops any explicit columns gathered before a wildcard.
				// selectedColumns then holds every table column in metadata order with no
				// duplicates.
				selectedColumns.Clear();
				for (int index = 0; index < tableInfo.r(); index++)
				{
					ColumnInfo info = tableInfo.D(index);
					selectedColumns.Add(info);
					// A column is required when ax.fM on its "other:requiredselect" value returns
					// true. Its name must later be removed by a pushed-down criterion, or
					// BuildSelectPath throws.
					if (ax.fM(info.GetExtraInfo("other:requiredselect"), false))
					{
						requiredFilters.Add(info.GetColumnName());
					}
				}
			}
			else
			{
				for (int index = 0; index < tableInfo.r(); index++)
				{
					ColumnInfo info = tableInfo.D(index);
					if (ax.fM(info.GetExtraInfo("other:requiredselect"), false))
					{
						requiredFilters.Add(info.GetColumnName());
					}
				}
			}
		}

		/// <summary>
		/// Removes duplicates by lowercased SQL column name, so SELECT Name, NAME yields one entry.
		/// A name that gg.u cannot resolve is neither added nor marked as seen, but the aggregate
		/// checks below still run for it.
		/// </summary>
		private void AddColumn(SqlQueryStatement query, SqlGeneralColumn column, JavaStyleList<String> seenNames, JavaStyleList<ColumnInfo> columns)
		{
			if (!seenNames.Contains(column.GetColumnName().ToLower()))
			{
				ColumnInfo info = gg.u(column.GetColumnName(), tableInfo);
				if (info != null)
				{
					columns.Add(info);
					seenNames.Add(column.GetColumnName().ToLower());
				}

				// ListMembershipsAggregate raises needsListMemberships only while list memberships
				// are enabled. FormSubmissionsAggregate always forces needsFullRecords.
				if (ax.fc(column.GetColumnName(), "ListMembershipsAggregate") && listMembershipsEnabled)
				{
					needsListMemberships = true;
				}
				else if (ax.fc(column.GetColumnName(), "FormSubmissionsAggregate"))
				{
					needsFullRecords = true;
				}
			}
		}

		/// <summary>
		/// Collects the plain columns that appear anywhere inside a formula, recursing into nested
		/// formulas. For CONCAT(First, UPPER(Last)) it adds First and then Last. A wildcard
		/// parameter is skipped, so COUNT(*) does not select every column, and literal parameters
		/// are ignored.
		/// </summary>
		private void AddFormulaColumns(SqlQueryStatement query, SqlFormulaColumn column, JavaStyleList<String> seenNames, JavaStyleList<ColumnInfo> columns)
		{
			foreach (SqlExpression parameter in column.GetParameters())
			{
				if (parameter is SqlFormulaColumn)
				{
					AddFormulaColumns(query, (SqlFormulaColumn)parameter, seenNames, columns);
				}
				else if (parameter is SqlWildcardColumn)
				{
					continue;
				}
				else if (parameter is SqlGeneralColumn)
				{
					AddColumn(query, (SqlGeneralColumn)parameter, seenNames, columns);
				}
			}
		}

		/// <summary>
		/// Fallback endpoint choice from the table name, used only while endpoint is None. Names
		/// are compared with JavaStrings.EqualsIgnoreCase, except Events, which uses ax.fc, and
		/// analytics tables, which use ax.Uq.
		/// </summary>
		private void SetDefaultEndpoint(String tableName, TextBuilder path)
		{
			if (endpoint == HubSpotAddresses.Kind.None)
			{
				if (JavaStrings.EqualsIgnoreCase(tableName, "AnalyticsViews"))
				{
					endpoint = HubSpotAddresses.Kind.DomainActivity;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Blogs"))
				{
					endpoint = HubSpotAddresses.Kind.Blogs;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "BlogAuthors"))
				{
					endpoint = HubSpotAddresses.Kind.BlogAuthors;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "BlogPosts"))
				{
					endpoint = HubSpotAddresses.Kind.BlogPosts;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "BlogTopics"))
				{
					endpoint = HubSpotAddresses.Kind.BlogTopics;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Comments"))
				{
					endpoint = HubSpotAddresses.Kind.Comments;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Contacts"))
				{
					endpoint = HubSpotAddresses.Kind.Contacts;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactFormSubmissions"))
				{
					endpoint = HubSpotAddresses.Kind.ContactFormSubmissions;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactIdentityProfiles"))
				{
					endpoint = HubSpotAddresses.Kind.ContactIdentityProfiles;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Companies"))
				{
					endpoint = HubSpotAddresses.Kind.Companies;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactListMemberships"))
				{
					endpoint = HubSpotAddresses.Kind.ContactListMemberships;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactLists"))
				{
					endpoint = HubSpotAddresses.Kind.ContactLists;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "CompanyProperties"))
				{
					endpoint = HubSpotAddresses.Kind.CompanyProperties;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "CompanyPropertyGroups"))
				{
					endpoint = HubSpotAddresses.Kind.CompanyPropertyGroups;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactProperties"))
				{
					endpoint = HubSpotAddresses.Kind.ContactProperties;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactPropertyGroups"))
				{
					endpoint = HubSpotAddresses.Kind.ContactPropertyGroups;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "DealAssociations"))
				{
					// DealAssociations, Deals and DealStages all share the Deals endpoint.
					// DealPipelines and DealPipelineStages share DealPipelines.
					endpoint = HubSpotAddresses.Kind.Deals;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Deals"))
				{
					endpoint = HubSpotAddresses.Kind.Deals;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "DealStages"))
				{
					endpoint = HubSpotAddresses.Kind.Deals;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "DealPipelines"))
				{
					endpoint = HubSpotAddresses.Kind.DealPipelines;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "DealPipelineStages"))
				{
					endpoint = HubSpotAddresses.Kind.DealPipelines;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "DealProperties"))
				{
					endpoint = HubSpotAddresses.Kind.DealProperties;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "DealPropertyGroups"))
				{
					endpoint = HubSpotAddresses.Kind.DealPropertyGroups;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactsInList"))
				{
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Domains"))
				{
					endpoint = HubSpotAddresses.Kind.Domains;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "EcommerceSyncErrors"))
				{
					endpoint = HubSpotAddresses.Kind.EcommerceSyncErrors;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "EcommerceSettings"))
				{
					endpoint = HubSpotAddresses.Kind.EcommerceSettings;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "EmailCampaigns"))
				{
					endpoint = HubSpotAddresses.Kind.EmailCampaigns;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "EmailCampaignEvents"))
				{
					endpoint = HubSpotAddresses.Kind.EmailCampaignEvents;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "EmailSubscriptions"))
				{
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "EmailSubscriptionTypes"))
				{
					endpoint = HubSpotAddresses.Kind.EmailSubscriptionTypes;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Engagements"))
				{
					endpoint = HubSpotAddresses.Kind.Engagements;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "EngagementScheduledTasks"))
				{
					endpoint = HubSpotAddresses.Kind.EngagementScheduledTasks;
				}
				else if (ax.fc(tableName, "Events"))
				{
					endpoint = HubSpotAddresses.Kind.Events;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Files"))
				{
					endpoint = HubSpotAddresses.Kind.Files;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Folders"))
				{
					endpoint = HubSpotAddresses.Kind.Folders;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Forms"))
				{
					endpoint = HubSpotAddresses.Kind.Forms;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "FormFields"))
				{
					endpoint = HubSpotAddresses.Kind.FormFields;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "FormSubmissions"))
				{
					endpoint = HubSpotAddresses.Kind.FormSubmissions;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Owners"))
				{
					endpoint = HubSpotAddresses.Kind.Owners;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Pages"))
				{
					endpoint = HubSpotAddresses.Kind.Pages;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Settings"))
				{
					endpoint = HubSpotAddresses.Kind.Settings;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "SocialMediaChannels"))
				{
					endpoint = HubSpotAddresses.Kind.SocialMediaChannels;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "SocialMediaMessages"))
				{
					endpoint = HubSpotAddresses.Kind.SocialMediaMessages;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Templates"))
				{
					endpoint = HubSpotAddresses.Kind.Templates;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "UrlMappings"))
				{
					endpoint = HubSpotAddresses.Kind.UrlMappings;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Workflows"))
				{
					endpoint = HubSpotAddresses.Kind.Workflows;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Tasks"))
				{
					endpoint = HubSpotAddresses.Kind.Tasks;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Products"))
				{
					endpoint = HubSpotAddresses.Kind.Products;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactPropertiesHistory"))
				{
					endpoint = HubSpotAddresses.Kind.ContactPropertiesHistory;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "DealPropertiesHistory"))
				{
					endpoint = HubSpotAddresses.Kind.DealPropertiesHistory;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "CompanyPropertiesHistory"))
				{
					endpoint = HubSpotAddresses.Kind.CompanyPropertiesHistory;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "LineItems"))
				{
					endpoint = HubSpotAddresses.Kind.LineItems;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "CRMAssociations"))
				{
					endpoint = HubSpotAddresses.Kind.CRMAssociations;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "MarketingEmails"))
				{
					endpoint = HubSpotAddresses.Kind.MarketingEmails;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "Tickets"))
				{
					endpoint = HubSpotAddresses.Kind.Tickets;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "TicketProperties"))
				{
					endpoint = HubSpotAddresses.Kind.TicketProperties;
				}
				else if (JavaStrings.EqualsIgnoreCase(tableName, "TicketPropertyGroups"))
				{
					endpoint = HubSpotAddresses.Kind.TicketPropertyGroups;
				}
				else if (ax.Uq(tableName, "analytics", true))
				{
					endpoint = HubSpotAddresses.Kind.InsightsCurrentUsage;
				}

				// For ContactsInList, EmailSubscriptions and any table name not listed, endpoint
				// is still None at this point, and BaseAddress(None) is passed to path.va anyway.
				path.va(HubSpotAddresses.BaseAddress(endpoint));
				// The "?" is added only when path.t() is above zero, so later parameters written
				// as "name=value&" follow it directly.
				if (path.t() > 0)
				{
					path.va("?");
				}
			}
		}

		// Creates a filter expression for the dates
		public void AddDateRange(TextBuilder path)
		{
			// The start bound is added only when the path text lacks "startDate" and
			// startDateOption does not contain "false". The fixed "01/01/2010" goes through
			// HubSpotRequestHandler.p and is also stored in the startDate field for the comparison
			// below.
			if (!path.ToString().Contains("startDate") && !startDateOption.Contains("false"))
			{
				startDate = HubSpotRequestHandler.p("01/01/2010", false);
				path.va("startDate=" + startDate);
			}

			if (!path.ToString().Contains("endDate"))
			{
				// When no endDate parameter exists, the end bound is ParsedDateTime.D() passed
				// through HubSpotRequestHandler.p, and the result is kept in the endDate field.
				endDate = HubSpotRequestHandler.p(ParsedDateTime.D().ToString(), false);
				path.va("&endDate=" + endDate);
			}

			// Both fields may instead hold values stored by AddCriteria's type 6 handling for
			// Tasks. If the start bound was suppressed and no StartDate criterion ran, startDate
			// stays 0 and this check passes.
			if (startDate > endDate)
			{
				throw HubSpotErrors.D("500", "StartDate can not be greater than EndDate.");
			}
		}

		/// <summary>
		/// Pushes one WHERE subtree into the request. It may set endpoint, write to path, fill the
		/// value lists and lower serverSideFiltering. Any criterion that leaves the path length
		/// unchanged, or matches only approximately, makes the caller filter rows itself.
		/// </summary>
		public void AddCriteria(SqlQueryStatement query, TextBuilder path, SqlExpression expression, wQJ<string, string> values)
		{
			// Cleared only for strict < or > on EmailCampaignEvents CreatedAt. Those operators
			// share a parameter with <= and >=, so the server cannot match them exactly.
			bool exactMatch = true;

			if (expression is SqlCondition)
			{
				SqlCondition condition = (SqlCondition)expression;
				// AND recurses into both sides with the same path and values map. Any other
				// logical operator stops the descent, nothing under it is pushed down, and the
				// caller must filter.
				if (condition.GetLogicOp() == SqlLogicalOperator.And)
				{
					AddCriteria(query, path, condition.GetLeft(), values);
					AddCriteria(query, path, condition.GetRight(), values);
				}
				else
				{
					serverSideFiltering = false;
				}
			}
			else if (expression is SqlCriteria)
			{
				SqlCriteria criteria = (SqlCriteria)expression;
				String name = "";
				String value = "";
				// Snapshot used by the final check: if path.t() still equals it after the table
				// branches, the criterion was not pushed down. Branches that only write a listing
				// base address move it forward, so the bare address does not count as a filter.
				int startLength = path.t();

				// Only column-versus-value and column-versus-list criteria are handled. A column
				// compared with another column skips every branch, leaves the path unchanged and
				// lowers the flag.
				if (criteria.GetLeft() is SqlGeneralColumn && (criteria.GetRight() is SqlValueExpression ||
						criteria.GetRight() is SqlExpressionList))
				{
					// ResolveColumn maps the SQL column to a metadata name. The branch tests below
					// compare that resolved name, such as "Id", which is not always the SQL
					// spelling.
					FilterOperand column = ResolveColumn((SqlGeneralColumn)criteria.GetLeft());
					FilterOperand operand;
					if (criteria.GetRight() is SqlValueExpression)
					{
						operand = (FilterOperand)gg.t((SqlValueExpression)criteria.GetRight(), new FilterOperand());
					}
					else
					{
						operand = (FilterOperand)gg.D((SqlExpressionList)criteria.GetRight(), new FilterOperand());
					}

					if (ax.fc(column.l, "ExtraUrlParameters"))
					{
						// ExtraUrlParameters is recorded under its column name and value, and it
						// returns before any push-down accounting.
						filterValues.E(column.l.ToLower(), ax.fJ(operand.l, ""));
						return;
					}

					String tableName = query.GetTableName();
					name = column.l;
					value = ax.fJ(operand.l, "");

					// Records every handled criterion, whether or not it is pushed down, keyed by
					// the lowercased and trimmed resolved name.
					criteriaValues.V(name.ToLower().Trim(), value);

					// A single value uses its parameter data type, and a list operand uses 16.
					// Only the value 6 changes behaviour later, in BuildSinceUrl.
					int dataType = (criteria.GetRight() is SqlValueExpression) ?
							((SqlValueExpression)criteria.GetRight()).GetParameterDataType() : 16;
					ComparisonType op = criteria.GetOperator();

					if (JavaStrings.EqualsIgnoreCase(tableName, "Blogs"))
					{
						// For Blogs an Id equality always wins: even if another criterion set an
						// endpoint earlier, path.L(0) runs and the by-id address with the value is
						// written. Other criteria write the listing address only while no endpoint
						// is set and move startLength, so the generic filter block must add a
						// parameter for them to count.
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.BlogById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.Blogs;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "BlogAuthors"))
					{
						// Same pattern as Blogs, with BlogAuthorById for Id equality and the
						// BlogAuthors listing otherwise.
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.BlogAuthorById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.BlogAuthors;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "BlogPosts"))
					{
						// Same pattern as Blogs, for BlogPosts and BlogPostById.
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.BlogPostById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.BlogPosts;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "BlogTopics"))
					{
						// Same pattern as Blogs, for BlogTopics and BlogTopicById.
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.BlogTopicById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.BlogTopics;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Comments"))
					{
						// Same pattern as Blogs, for Comments and CommentById. Comment LIKE
						// criteria are renamed to the "query" parameter in the generic filter
						// block.
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.CommentById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.Comments;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Domains"))
					{
						// Same pattern as Blogs, for Domains and DomainById.
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.DomainById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.Domains;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "EcommerceSyncErrors"))
					{
						// Only AppId = v is pushed down, as a path segment after the base address.
						// Any other criterion adds nothing and lowers the flag.
						if (endpoint == HubSpotAddresses.Kind.None)
						{
							if (JavaStrings.EqualsIgnoreCase(name, "AppId") && op == ComparisonType.EQUAL)
							{
								endpoint = HubSpotAddresses.Kind.EcommerceSyncErrorsByApp;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "EcommerceSettings"))
					{
						if (endpoint == HubSpotAddresses.Kind.None)
						{
							if (JavaStrings.EqualsIgnoreCase(name, "AppId") && op == ComparisonType.EQUAL)
							{
								endpoint = HubSpotAddresses.Kind.EcommerceSettingsByApp;
								// Here the app id is sent as an appId query parameter ending in
								// "&", not as a path segment.
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "?appId=" + ax.dQ(value) + "&");
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "FormSubmissions"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "FormGuid") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.FormSubmissions;
							// The base address serves as a format string, and the value fills its
							// {0} placeholder.
							path.va(string.Format(HubSpotAddresses.BaseAddress(endpoint), ax.dQ(value)) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "EmailCampaigns"))
					{
						if (endpoint == HubSpotAddresses.Kind.None)
						{
							// Id equality or a LastUpdatedTime lower bound is used only while no
							// endpoint is set, so the first qualifying criterion decides the
							// endpoint.
							if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
							{
								endpoint = HubSpotAddresses.Kind.EmailCampaignById;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
							}
							else if (JavaStrings.EqualsIgnoreCase(name, "LastUpdatedTime") && (op == ComparisonType.BIGGER ||
									op == ComparisonType.BIGGER_EQUAL))
							{
								if (!ax.LZ(value))
								{
									// A value that fails to parse is swallowed. The endpoint stays
									// None, nothing is written, lastUpdatedTime stays -1, and the
									// criterion counts as not pushed down.
									try
									{
										lastUpdatedTime = ParsedDateTime.H(value).jE();
										endpoint = HubSpotAddresses.Kind.EmailCampaignsRecentlyUpdated;
										path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
									}
									catch (Exception)
									{
									}
								}
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "EmailCampaignEvents"))
					{
						// Id = and CreatedAt = are gathered in the shared values map. The by-id
						// endpoint is chosen when the first one arrives, but nothing is written
						// until both are known.
						if ((JavaStrings.EqualsIgnoreCase(name, "Id") || JavaStrings.EqualsIgnoreCase(name, "CreatedAt")) && op == ComparisonType.EQUAL)
						{
							if (endpoint == HubSpotAddresses.Kind.None || (endpoint == HubSpotAddresses.Kind.EmailCampaignEventById && !values.ContainsKey(name)))
							{
								endpoint = HubSpotAddresses.Kind.EmailCampaignEventById;

								if (values.ContainsKey(name))
								{
									throw new Us("Unable to understand " +
											"the query. Please consult the help to see what queries are valid.");
								}

								values.V(name, value);

								// Written once both keys exist and path.t() is 0. Id = 7 AND
								// CreatedAt = c, in either order, gives the base address, "/",
								// p(c), "/", dQ(7) and "?".
								if (values.ContainsKey("Id") && values.ContainsKey("CreatedAt") && path.t() == 0)
								{
									String id = values.V("Id");
									String createdAt = values.V("CreatedAt");

									path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + HubSpotRequestHandler.p(createdAt, false) + "/" + ax.dQ(id) + "?");
								}
							}
						}
						else if ((JavaStrings.EqualsIgnoreCase(name, "RecipientEmail") || JavaStrings.EqualsIgnoreCase(name, "AppId") ||
								JavaStrings.EqualsIgnoreCase(name, "CampaignId") || JavaStrings.EqualsIgnoreCase(name, "Type")) && op == ComparisonType.EQUAL ||
								JavaStrings.EqualsIgnoreCase(name, "CreatedAt"))
						{
							// The test reads as one of four names with =, or CreatedAt with any
							// operator, because && binds tighter than ||; CreatedAt = is already
							// caught by the branch above. The listing endpoint is used only when
							// no by-id endpoint was chosen.
							if (endpoint == HubSpotAddresses.Kind.None || endpoint == HubSpotAddresses.Kind.EmailCampaignEvents)
							{
								endpoint = HubSpotAddresses.Kind.EmailCampaignEvents;
								String parameter = name;
								if (JavaStrings.EqualsIgnoreCase(name, "CreatedAt"))
								{
									// CreatedAt < and <= both map to endTimestamp, and > and >=
									// both map to startTimestamp. The strict forms clear
									// exactMatch, so CreatedAt > t writes startTimestamp=p(t)& and
									// still ends with serverSideFiltering false.
									if (op == ComparisonType.SMALLER || op == ComparisonType.SMALLER_EQUAL)
									{
										parameter = "endTimestamp";
										value = "" + HubSpotRequestHandler.p(value, false);
										if (op == ComparisonType.SMALLER)
										{
											exactMatch = false;
										}
									}
									else if (op == ComparisonType.BIGGER || op == ComparisonType.BIGGER_EQUAL)
									{
										parameter = "startTimestamp";
										value = "" + HubSpotRequestHandler.p(value, false);
										if (op == ComparisonType.BIGGER)
										{
											exactMatch = false;
										}
									}
								}
								else
								{
									if (JavaStrings.EqualsIgnoreCase(name, "RecipientEmail"))
									{
										parameter = "recipient";
									}
									else if (JavaStrings.EqualsIgnoreCase(name, "AppId"))
									{
										parameter = "appId";
									}
									else if (JavaStrings.EqualsIgnoreCase(name, "CampaignId"))
									{
										parameter = "campaignId";
									}
									else if (JavaStrings.EqualsIgnoreCase(name, "Type"))
									{
										parameter = "eventType";
									}
								}

								// Each parameter is sent once. A second RecipientEmail criterion
								// is recorded in criteriaValues but adds nothing, so the path
								// length is unchanged and the flag drops.
								if (!values.ContainsKey(parameter))
								{
									values.V(parameter, value);

									// The listing base address is written only by the first
									// parameter, while path.t() is still 0.
									if (path.t() == 0)
									{
										path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
									}

									path.va(parameter + "=" + ax.dQ(value) + "&");
								}
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Companies"))
					{
						// CompanyId = v goes to the by-id address while no endpoint is set.
						if (JavaStrings.EqualsIgnoreCase(name, "CompanyId") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.CompanyById;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if ((JavaStrings.EqualsIgnoreCase(name, "Last Modified Date") || JavaStrings.EqualsIgnoreCase(name, "hs_lastmodifieddate")) &&
								(op == ComparisonType.BIGGER || op == ComparisonType.BIGGER_EQUAL) && endpoint == HubSpotAddresses.Kind.None && useRecentEndpoints)
						{
							// The date branches run only while useRecentEndpoints is true.
							// BuildSinceUrl sets the endpoint itself and returns "" for dates
							// outside its window, which leaves the path unchanged.
							path.va(BuildSinceUrl(value, HubSpotAddresses.Kind.CompaniesRecentlyModified, true, dataType, op));
						}
						else if ((JavaStrings.EqualsIgnoreCase(name, "Create Date") || JavaStrings.EqualsIgnoreCase(name, "createdate")) &&
								(op == ComparisonType.BIGGER || op == ComparisonType.BIGGER_EQUAL) && endpoint == HubSpotAddresses.Kind.None && useRecentEndpoints)
						{
							path.va(BuildSinceUrl(value, HubSpotAddresses.Kind.CompaniesRecentlyCreated, true, dataType, op));
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Contacts"))
					{
						// VID > n only records vidOffset for the listed endpoints. Nothing is
						// written, so the flag drops.
						if (JavaStrings.EqualsIgnoreCase(name, "VID") && op == ComparisonType.BIGGER)
						{
							if (endpoint == HubSpotAddresses.Kind.None || endpoint == HubSpotAddresses.Kind.Contacts || endpoint == HubSpotAddresses.Kind.ContactsRecentlyModified ||
									endpoint == HubSpotAddresses.Kind.ContactsSearch || endpoint == HubSpotAddresses.Kind.ContactsInList || endpoint == HubSpotAddresses.Kind.ContactsRecentlyCreated)
							{
								vidOffset = value;
							}
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "VID") && (op == ComparisonType.EQUAL || op == ComparisonType.IN))
						{
							// The first VID = or IN chooses ContactsByVid. Later VID criteria add
							// more vid parameters while the endpoint stays the same, so VID IN
							// (1,2) writes vid=dQ(1)& and vid=dQ(2)&.
							if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.ContactsByVid;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "/?");
							}

							if (endpoint == HubSpotAddresses.Kind.ContactsByVid)
							{
								if (op == ComparisonType.EQUAL)
								{
									path.va("vid=" + ax.dQ(value) + "&");
								}
								else
								{
									foreach (String item in operand.P)
									{
										path.va("vid=" + ax.dQ(item) + "&");
									}
								}
							}
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "Email") && (op == ComparisonType.EQUAL || op == ComparisonType.IN))
						{
							// Email follows the same pattern with ContactsByEmail and email
							// parameters, so Email IN (a,b) writes one email parameter per item.
							if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.ContactsByEmail;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							}

							if (endpoint == HubSpotAddresses.Kind.ContactsByEmail)
							{
								if (op == ComparisonType.EQUAL)
								{
									path.va("email=" + ax.dQ(value) + "&");
								}
								else
								{
									foreach (String item in operand.P)
									{
										path.va("email=" + ax.dQ(item) + "&");
									}
								}
							}
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "UserToken") && op == ComparisonType.EQUAL)
						{

							// UserToken = v writes a utk parameter, but only when
							// ContactByUserToken is, or becomes, the endpoint.
							if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.ContactByUserToken;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							}

							if (endpoint == HubSpotAddresses.Kind.ContactByUserToken)
							{
								path.va("utk=" + ax.dQ(value) + "&");
							}
						}
						else if (name.ToLower().Equals("searchterms") && (op == ComparisonType.LIKE || op == ComparisonType.EQUAL))
						{
							if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.ContactsSearch;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							}

							if (endpoint == HubSpotAddresses.Kind.ContactsSearch)
							{
								if (op == ComparisonType.LIKE)
								{
									value = value.Replace("%", "");
								}

								path.va("q=" + ax.dQ(value) + "&");
							}
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "ListId") && (endpoint == HubSpotAddresses.Kind.None))
						{
							endpoint = HubSpotAddresses.Kind.ContactsInList;
							path.va(string.Format(HubSpotAddresses.BaseAddress(endpoint), ax.dQ(value)) + "?");
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "AssociatedCompanyId") && (endpoint == HubSpotAddresses.Kind.None))
						{
							endpoint = HubSpotAddresses.Kind.ContactsByCompany;
							path.va(string.Format(HubSpotAddresses.BaseAddress(endpoint), ax.dQ(value)) + "?");
						}
						else if ((JavaStrings.EqualsIgnoreCase(name, "LastModifiedDate") || JavaStrings.EqualsIgnoreCase(name, "Last Modified Date")) &&
								(op == ComparisonType.BIGGER || op == ComparisonType.BIGGER_EQUAL) && (endpoint == HubSpotAddresses.Kind.None ||
								endpoint == HubSpotAddresses.Kind.Contacts || endpoint == HubSpotAddresses.Kind.ContactsRecentlyModified))
						{
							// useSince is false here, so the URL has no since parameter and
							// BuildSinceUrl always lowers the flag. This branch does not check
							// useRecentEndpoints.
							path.va(BuildSinceUrl(value, HubSpotAddresses.Kind.ContactsRecentlyModified, false, dataType, op));
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactListMemberships"))
					{
						// Same VID-offset rule as Contacts, limited to the None and
						// ContactListMemberships endpoints.
						if (JavaStrings.EqualsIgnoreCase(name, "VID") && (op == ComparisonType.BIGGER))
						{
							if (endpoint == HubSpotAddresses.Kind.None || endpoint == HubSpotAddresses.Kind.ContactListMemberships)
							{
								vidOffset = value;
							}
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "VID") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							// VID = v and ListId each fill the {0} placeholder of their own
							// endpoint's base address, but only while no endpoint is set.
							endpoint = HubSpotAddresses.Kind.ContactListMembershipsByVid;
							path.va(string.Format(HubSpotAddresses.BaseAddress(endpoint), ax.dQ(value)) + "?");
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "ListId") && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.ContactListMembershipsByList;
							path.va(string.Format(HubSpotAddresses.BaseAddress(endpoint), ax.dQ(value)) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "CompanyProperties"))
					{
						// For the property and property-group tables, Name = v, and for property
						// tables also GroupName = v, append the value as a path segment after the
						// base address. Only the first qualifying criterion does this, while no
						// endpoint is set.
						if (JavaStrings.EqualsIgnoreCase(name, "Name") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.CompanyPropertyByName;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "CompanyPropertyGroups"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Name") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.CompanyPropertyGroupByName;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactProperties"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "GroupName") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.ContactPropertiesByGroup;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "Name") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.ContactPropertyByName;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "TicketProperties"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Name") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.TicketPropertyByName;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactPropertyGroups"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Name") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.ContactPropertyGroupByName;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "TicketPropertyGroups"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Name") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.TicketPropertyGroupByName;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactsInList"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "ListId") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.ContactsInList;
							path.va(string.Format(HubSpotAddresses.BaseAddress(endpoint), ax.dQ(value)) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactLists"))
					{
						// ListId equality and IN criteria use the ListId path.
						if (JavaStrings.EqualsIgnoreCase(name, "ListId") && (op == ComparisonType.EQUAL || op == ComparisonType.IN))
						{
							// A later ListId criterion appends another listId parameter only while
							// the endpoint is still ContactListsById.
							if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.ContactListsById;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							}
							if (endpoint == HubSpotAddresses.Kind.ContactListsById)
							{
								if (op == ComparisonType.EQUAL)
								{
									path.va("listId=" + ax.dQ(value) + "&");
								}
								else
								{
									foreach (String item in operand.P)
									{
										path.va("listId=" + ax.dQ(item) + "&");
									}
								}
							}
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "IsDynamic") && op == ComparisonType.EQUAL)
						{
							if (endpoint == HubSpotAddresses.Kind.None)
							{
								// ax.fM(value, false) chooses between the dynamic and static list
								// endpoints. Other criteria add nothing here.
								if (ax.fM(value, false))
								{
									endpoint = HubSpotAddresses.Kind.DynamicContactLists;
									path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
								}
								else
								{
									endpoint = HubSpotAddresses.Kind.StaticContactLists;
									path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
								}
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "DealAssociations"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "DealId") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.DealById;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "DealPipelines") || JavaStrings.EqualsIgnoreCase(tableName, "DealPipelineStages"))
					{
						// DealPipelines and DealPipelineStages both use DealId = v to select one
						// pipeline by id.
						if (JavaStrings.EqualsIgnoreCase(name, "DealId") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.DealPipelineById;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Deals") || JavaStrings.EqualsIgnoreCase(tableName, "DealStages"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "DealId") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.DealById;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if ((JavaStrings.EqualsIgnoreCase(name, "Last Modified Date") || JavaStrings.EqualsIgnoreCase(name, "hs_lastmodifieddate")) &&
								(op == ComparisonType.BIGGER || op == ComparisonType.BIGGER_EQUAL) &&
									endpoint == HubSpotAddresses.Kind.None && useRecentEndpoints)
						{
							// Same recent-window rule as Companies, for deals modified or created
							// since the given value.
							path.va(BuildSinceUrl(value, HubSpotAddresses.Kind.DealsRecentlyModified, true, dataType, op));
						}
						else if ((JavaStrings.EqualsIgnoreCase(name, "Create Date") || JavaStrings.EqualsIgnoreCase(name, "createdate")) &&
								(op == ComparisonType.BIGGER || op == ComparisonType.BIGGER_EQUAL) &&
									endpoint == HubSpotAddresses.Kind.None && useRecentEndpoints)
						{
							path.va(BuildSinceUrl(value, HubSpotAddresses.Kind.DealsRecentlyCreated, true, dataType, op));
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "DealProperties"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "GroupName") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.DealPropertiesByGroup;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "Name") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.DealPropertyByName;
							// Unlike the other by-name endpoints, the deal property name goes
							// after a "/named/" segment.
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/named/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "DealPropertyGroups"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Name") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.DealPropertyGroupByName;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "EmailSubscriptions"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Email") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.EmailSubscriptionsByEmail;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Engagements"))
					{
						// Id = v gives the by-id address. An Updated At lower bound uses
						// BuildSinceUrl, like Companies.
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.EngagementById;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if ((JavaStrings.EqualsIgnoreCase(name, "Updated At") || JavaStrings.EqualsIgnoreCase(name, "UpdatedAt")) &&
								(op == ComparisonType.BIGGER || op == ComparisonType.BIGGER_EQUAL) && endpoint == HubSpotAddresses.Kind.None && useRecentEndpoints)
						{
							path.va(BuildSinceUrl(value, HubSpotAddresses.Kind.EngagementsRecentlyModified, true, dataType, op));
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "EngagementScheduledTasks"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "EngagementId") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.EngagementScheduledTasksById;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Files"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.FileById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.Files;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Folders"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.FolderById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.Folders;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Forms"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "GUID") && op == ComparisonType.EQUAL)
						{
							if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.FormByGuid;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "FormFields"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "FormGuid") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.FormFields;
							path.va(string.Format(HubSpotAddresses.BaseAddress(endpoint), ax.dQ(value)) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Owners"))
					{
						// The Owners base address is written once, and startLength is moved past
						// it. Only Email = and IncludeInactive = then add parameters; any other
						// criterion leaves the path length unchanged.
						if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.Owners;
							path.va(HubSpotAddresses.BaseAddress(endpoint)).va("?");
							startLength = path.t();
						}

						if (op == ComparisonType.EQUAL)
						{
							if (JavaStrings.EqualsIgnoreCase(name, "Email"))
							{
								path.va("email=").va(ax.dQ(value)).va("&");
							}
							else if (JavaStrings.EqualsIgnoreCase(name, "IncludeInactive"))
							{
								path.va("includeInactive=").va(ax.dQ(value)).va("&");
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Pages"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.PageById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.Pages;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "SocialMediaChannels"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "ChannelGuid") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.SocialMediaChannelByGuid;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "SocialMediaMessages"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "MessageGuid") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.SocialMediaMessageByGuid;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (((JavaStrings.EqualsIgnoreCase(name, "Status") || JavaStrings.EqualsIgnoreCase(name, "ChannelGuid")) && op == ComparisonType.EQUAL ||
								(JavaStrings.EqualsIgnoreCase(name, "TriggerAt") && (op == ComparisonType.BIGGER || op == ComparisonType.BIGGER_EQUAL))) &&
								(endpoint == HubSpotAddresses.Kind.None || endpoint == HubSpotAddresses.Kind.SocialMediaMessages))
						{
							endpoint = HubSpotAddresses.Kind.SocialMediaMessages;

							if (path.t() == 0)
							{
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							}

							if (JavaStrings.EqualsIgnoreCase(name, "Status"))
							{
								path.va("status=" + ax.dQ(value) + "&");
							}
							else if (JavaStrings.EqualsIgnoreCase(name, "ChannelGuid"))
							{
								path.va("channelGuid=" + ax.dQ(value) + "&");
							}
							else if (JavaStrings.EqualsIgnoreCase(name, "TriggerAt"))
							{
								path.va("since=" + HubSpotRequestHandler.p(value, false) + "&");
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Templates"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.TemplateById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.Templates;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "UrlMappings"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.UrlMappingById;
							path.L(0);
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.UrlMappings;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Workflows"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.WorkflowById;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactFormSubmissions"))
					{
						// ContactVID = v is appended directly after the base address and followed
						// by "/profile?". Any other first criterion falls through to the listing
						// address with "/?" and moves startLength.
						if (JavaStrings.EqualsIgnoreCase(name, "ContactVID") && op == ComparisonType.EQUAL)
						{
							if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.ContactFormSubmissionsByVid;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + value + "/profile?");
							}
						}

						if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.ContactFormSubmissions;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactIdentityProfiles"))
					{
						// Same pattern as ContactFormSubmissions, for identity profiles.
						if (JavaStrings.EqualsIgnoreCase(name, "ContactVID") && op == ComparisonType.EQUAL)
						{
							if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.ContactIdentityProfilesByVid;
								path.va(HubSpotAddresses.BaseAddress(endpoint) + value + "/profile?");
							}
						}

						if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.ContactIdentityProfiles;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Tasks"))
					{
						// Every Tasks criterion shares the Tasks listing address. Only the generic
						// filter block below can make one count as pushed down.
						if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.Tasks;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Products"))
					{
						if (endpoint == HubSpotAddresses.Kind.None)
						{
							String request = "";
							// An Id equality is appended directly to the base address. For the
							// listing, startLength is computed before writing as current length
							// plus request length, which equals the length after the write.
							if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
							{
								endpoint = HubSpotAddresses.Kind.ProductById;
								request = HubSpotAddresses.BaseAddress(endpoint) + value + "?";
							}
							else
							{
								endpoint = HubSpotAddresses.Kind.Products;
								request = HubSpotAddresses.BaseAddress(endpoint) + "?";
								startLength = path.t() + request.Length;
							}
							path.va(request);
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "ContactPropertiesHistory"))
					{
						// The branch runs while the endpoint is None or the plain listing, so VID
						// = or IN can still switch the endpoint after a listing address was
						// chosen.
						if (endpoint == HubSpotAddresses.Kind.None || endpoint == HubSpotAddresses.Kind.ContactPropertiesHistory)
						{
							String request = "";

							if (JavaStrings.EqualsIgnoreCase(name, "VID") && op == ComparisonType.EQUAL)
							{
								endpoint = HubSpotAddresses.Kind.ContactPropertiesHistoryByVid;
								request = HubSpotAddresses.BaseAddress(endpoint) + value + "/profile?";
							}
							else if (JavaStrings.EqualsIgnoreCase(name, "VID") && op == ComparisonType.IN)
							{
								endpoint = HubSpotAddresses.Kind.ContactPropertiesHistoryBatch;
								request = HubSpotAddresses.BaseAddress(endpoint) + "?";
							}
							else if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.ContactPropertiesHistory;
								request = HubSpotAddresses.BaseAddress(endpoint) + "?";
								startLength = request.Length;
							}

							// path.t(0, path.t()) is called only when a request text was chosen.
							// With an empty request, path.va receives "".
							if (!ax.LZ(request))
							{
								path.t(0, path.t());
							}

							path.va(request);

							// For VID IN, each item is both written as a vid parameter and kept in
							// historyIds, in list order.
							if (endpoint == HubSpotAddresses.Kind.ContactPropertiesHistoryBatch)
							{
								foreach (String item in operand.P)
								{
									path.va("vid=" + ax.dQ(item) + "&");
									historyIds.Add(item);
								}
							}
						}

						// PropertyName criteria are handled regardless of the endpoint. They only
						// fill the included and excluded property lists.
						if (JavaStrings.EqualsIgnoreCase(name, "PropertyName"))
						{
							if (op.Equals(ComparisonType.EQUAL))
							{
								includedProperties.Add(value);
							}
							else if (op.Equals(ComparisonType.NOT_EQUAL))
							{
								excludedProperties.Add(value);
							}
							else if (op.Equals(ComparisonType.IN))
							{
								foreach (String item in operand.P)
								{
									includedProperties.Add(item);
								}
							}
							else if (op.Equals(ComparisonType.NOT_IN))
							{
								foreach (String item in operand.P)
								{
									excludedProperties.Add(item);
								}
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "DealPropertiesHistory"))
					{
						// Same endpoint selection as ContactPropertiesHistory, with deal endpoints
						// and without PropertyName handling.
						if (endpoint == HubSpotAddresses.Kind.None || endpoint == HubSpotAddresses.Kind.DealPropertiesHistory)
						{
							String request = "";

							if (JavaStrings.EqualsIgnoreCase(name, "VID") && op == ComparisonType.EQUAL)
							{
								endpoint = HubSpotAddresses.Kind.DealPropertiesHistoryById;
								request = HubSpotAddresses.BaseAddress(endpoint) + value + "/profile?";
							}
							else if (JavaStrings.EqualsIgnoreCase(name, "VID") && op == ComparisonType.IN)
							{
								endpoint = HubSpotAddresses.Kind.DealPropertiesHistoryBatch;
								request = HubSpotAddresses.BaseAddress(endpoint) + "?";
							}
							else if (endpoint == HubSpotAddresses.Kind.None)
							{
								endpoint = HubSpotAddresses.Kind.DealPropertiesHistory;
								request = HubSpotAddresses.BaseAddress(endpoint) + "?";
								// This baseline is the length of the request text, not of the
								// path, because the path is cleared before the request is written.
								startLength = request.Length;
							}

							if (!ax.LZ(request))
							{
								path.t(0, path.t());
							}

							path.va(request);

							if (endpoint == HubSpotAddresses.Kind.DealPropertiesHistoryBatch)
							{
								foreach (String item in operand.P)
								{
									path.va("vid=" + ax.dQ(item) + "&");
									historyIds.Add(item);
								}
							}
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "LineItems"))
					{
						if (endpoint == HubSpotAddresses.Kind.None)
						{
							String request = "";
							// Same pattern as Products, except that startLength is set to
							// request.Length.
							if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
							{
								endpoint = HubSpotAddresses.Kind.LineItemById;
								request = HubSpotAddresses.BaseAddress(endpoint) + value + "?";
							}
							else
							{
								endpoint = HubSpotAddresses.Kind.LineItems;
								request = HubSpotAddresses.BaseAddress(endpoint) + "?";
								startLength = request.Length;
							}
							path.va(request);
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "CRMAssociations"))
					{
						// Both ids are only collected here. Nothing is written to the path, so the
						// flag drops, and BuildSelectPath raises it again once both ids are
						// present.
						if ((JavaStrings.EqualsIgnoreCase(name, "FromObjectId") || JavaStrings.EqualsIgnoreCase(name, "DefinitionId")) && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.CRMAssociations;

							String previousId = "";
							// If DefinitionId came first, the list holds it alone. A FromObjectId
							// then rebuilds the list as [from, definition], which keeps the index
							// order that BuildSelectPath relies on.
							if (JavaStrings.EqualsIgnoreCase(name, "FromObjectId") && associationIds.Size() == 1)
							{
								previousId = associationIds.Get(0);
								associationIds.Clear();
								associationIds.Add(value);
								associationIds.Add(previousId);
							}
							else
							{
								associationIds.Add(value);
							}

							// The base address is stored as a format string with two placeholders
							// and is filled in by BuildSelectPath.
							associationPathFormat = HubSpotAddresses.BaseAddress(endpoint);
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "MarketingEmails"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL)
						{
							endpoint = HubSpotAddresses.Kind.MarketingEmailById;
							path.L(0);
							// The by-id address for marketing emails is written without a trailing
							// "?".
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value));
						}
						else if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.MarketingEmails;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (ax.Uq(tableName, "analytics", true))
					{
						if (endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.InsightsCurrentUsage;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "?");
							startLength = path.t();
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(tableName, "Tickets"))
					{
						if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.EQUAL && endpoint == HubSpotAddresses.Kind.None)
						{
							endpoint = HubSpotAddresses.Kind.TicketById;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
						}
						else if (JavaStrings.EqualsIgnoreCase(name, "Id") && op == ComparisonType.IN && endpoint == HubSpotAddresses.Kind.None)
						{
							// An Id IN list selects the batch endpoint, and requestBody is set
							// from operand.P.ToString(). This is the only place requestBody
							// changes from "".
							endpoint = HubSpotAddresses.Kind.TicketsBatch;
							path.va(HubSpotAddresses.BaseAddress(endpoint) + "/" + ax.dQ(value) + "?");
							requestBody = "{ \"ids\": " + operand.P.ToString() + " }";
						}
					}

					// For the listed endpoints, a criterion is pushed down as a generic query
					// parameter built from column metadata. The parameter name comes from
					// "other:relativexpath", and the allowed operators come from "other:filters".
					if (endpoint == HubSpotAddresses.Kind.BlogAuthors || endpoint == HubSpotAddresses.Kind.BlogPosts || endpoint == HubSpotAddresses.Kind.BlogTopics ||
						endpoint == HubSpotAddresses.Kind.Blogs || endpoint == HubSpotAddresses.Kind.Comments || endpoint == HubSpotAddresses.Kind.Domains ||
						endpoint == HubSpotAddresses.Kind.Files || endpoint == HubSpotAddresses.Kind.Folders || endpoint == HubSpotAddresses.Kind.Pages ||
						endpoint == HubSpotAddresses.Kind.Templates || endpoint == HubSpotAddresses.Kind.Tasks || endpoint == HubSpotAddresses.Kind.UrlMappings ||
						endpoint == HubSpotAddresses.Kind.Products || endpoint == HubSpotAddresses.Kind.ProductById || endpoint == HubSpotAddresses.Kind.LineItems ||
						endpoint == HubSpotAddresses.Kind.LineItemById || endpoint == HubSpotAddresses.Kind.MarketingEmails || endpoint == HubSpotAddresses.Kind.InsightsCurrentUsage)
					{
						String filters = "";
						String filterName = "";
						int columnType = -99;
						// The lookup uses the resolved name. A column that gg.u does not find
						// leaves filters and filterName empty.
						ColumnInfo info = gg.u(name, tableInfo);

						if (info != null)
						{
							columnType = info.GetDataType();
							filters = info.GetExtraInfo("other:filters");
							// Slashes become underscores and one leading underscore is dropped, so
							// "/author/name" gives "author_name".
							filterName = ax.fJ(info.GetExtraInfo("other:relativexpath"), "").Replace("/", "_");

							if (filterName.StartsWith("_"))
							{
								filterName = JavaStrings.Substring(filterName, 1);
							}
						}

						if (!ax.LZ(filters))
						{
							// The column's "other:filters" text is split on commas by ax.Vf. With
							// ">=,<=" only those two operators pass, and column = v adds no
							// parameter and lowers the flag.
							String[] operators = ax.Vf(filters, ",");
							bool supported = false;

							for (int index = 0; index < operators.Length; index++)
							{
								if (IsSupportedOperator(op, operators[index]))
								{
									supported = true;
									break;
								}
							}

							if (supported)
							{
								// = keeps the plain name. The others add a suffix, so
								// relativexpath "/created" with >= produces created__gte=dQ(v)&.
								if (op == ComparisonType.EQUAL)
								{

								}
								else if (op == ComparisonType.BIGGER)
								{
									filterName = filterName + "__gt";
								}
								else if (op == ComparisonType.BIGGER_EQUAL)
								{
									filterName = filterName + "__gte";
								}
								else if (op == ComparisonType.SMALLER)
								{
									filterName = filterName + "__lt";
								}
								else if (op == ComparisonType.SMALLER_EQUAL)
								{
									filterName = filterName + "__lte";
								}
								else if (op == ComparisonType.NOT_EQUAL)
								{
									filterName = filterName + "__ne";
								}
								else if (op == ComparisonType.LIKE)
								{
									value = value.Replace("%", "");

									// A LIKE on the Comments "comment" column is sent as the
									// "query" parameter instead of comment__contains.
									if (endpoint == HubSpotAddresses.Kind.Comments && filterName.Equals("comment"))
									{
										filterName = "query";
									}
									else
									{
										filterName = filterName + "__contains";
									}
								}

								// Type 6 values are converted through HubSpotRequestHandler.p before sending. For
								// Tasks the StartDate and EndDate bounds are also kept and checked
								// against each other.
								if (columnType == 6)
								{
									value = "" + HubSpotRequestHandler.p(value, false);
									if (JavaStrings.EqualsIgnoreCase(tableName, "Tasks"))
									{
										if (JavaStrings.EqualsIgnoreCase(name, "StartDate"))
										{
											startDate = ax.fV(value, 0L);

											// With a "false" start-date option, a StartDate
											// criterion returns before anything is written. This
											// skips the end-of-method bookkeeping, so the flag is
											// lowered here instead.
											if (startDateOption.Contains("false"))
											{
												serverSideFiltering = false;
												return;
											}
										}
										else if (JavaStrings.EqualsIgnoreCase(name, "EndDate"))
										{
											endDate = ax.fV(value, 0L);
										}

										// The bounds are compared only when both are non-zero, so
										// a lone EndDate or StartDate criterion never throws here.
										if (startDate != 0 && endDate != 0 && endDate < startDate)
										{
											throw HubSpotErrors.D("500", "StartDate can not be greater than EndDate.");
										}
									}
								}
								else if (columnType == 5)
								{
									if (ax.Uq(tableName, "analytics", true))
									{
										// On analytics tables, type 5 values are reformatted with
										// the "yyyyMMdd" pattern before sending.
										value = ParsedDateTime.p(value, false, true).xa("yyyyMMdd");
									}
								}

								// An IN list becomes name__in=a,b& with each item passed through
								// ax.dQ, and type 6 items first through HubSpotRequestHandler.p.
								// An empty list writes nothing, so the flag drops.
								if (op == ComparisonType.IN)
								{
									JavaStyleList<String> items = operand.cx();
									int count = items.Size();

									if (count > 0)
									{
										path.va(filterName).va("__in=");

										for (int itemIndex = 0; itemIndex < count; itemIndex++)
										{
											String item = items.Get(itemIndex);

											if (columnType == 6)
											{
												item = "" + HubSpotRequestHandler.p(item, false);
											}

											path.va(ax.dQ(item));
											if (itemIndex < (count - 1))
											{
												path.va(",");
											}
										}
										path.va("&");
									}
								}
								else
								{
									path.va(filterName + "=" + ax.dQ(value) + "&");
								}

								// A required column whose criterion was pushed down is removed, so
								// BuildSelectPath does not report it.
								if (requiredFilters.Contains(info.GetColumnName()))
								{
									requiredFilters.Remove(info.GetColumnName());
								}
							}
						}
					}
				}

				// This is where push-down is judged. If the path length is unchanged or the match
				// was inexact, the caller must filter rows itself.
				if (startLength == path.t() || !exactMatch)
				{
					serverSideFiltering = false;
				}
				else
				{
					// filterValues receives only criteria that changed the path and matched
					// exactly, keyed by the lowercased resolved name.
					if (!ax.LZ(name) && !ax.LZ(value))
					{
						filterValues.E(name.ToLower(), value);
					}
				}
			}
			else
			{
				// Expression kinds other than conditions and criteria, including null, cannot be
				// pushed down.
				serverSideFiltering = false;
			}
		}

		/// <summary>
		/// Returns every handled criterion from the last walk, pushed down or not.
		/// </summary>
		public wQJ<string, string> GetCriteriaValues()
		{
			return criteriaValues;
		}
		public String GetRequestBody()
		{
			return requestBody;
		}

		/// <summary>
		/// Chooses a recently-modified or recently-created endpoint when the lower bound lies
		/// within RecentWindowMillis of now. It returns the address to write, or "" when the window
		/// check fails. The caller decides whether a since parameter is sent through useSince.
		/// </summary>
		private String BuildSinceUrl(String since, HubSpotAddresses.Kind target, bool useSince, int dataType, ComparisonType op)
		{
			String url = "";

			if (!ax.LZ(since))
			{
				long timestamp = 0L;
				bool fromDate = true;

				// A type 6 value that passes ax.LY is read as a number by ax.fV. Any other value
				// is parsed through ParsedDateTime.p and jE.
				if (dataType == 6 && ax.LY(since))
				{
					timestamp = ax.fV(since, timestamp);
					fromDate = false;
				}
				else
				{
					timestamp = ParsedDateTime.p(since, false, true).jE();
				}

				long now = ParsedDateTime.D().jE();

				// The window is 2592000000 ms, which is 30 × 86400000, or 30 days. A bound 10 days
				// before now passes, while one 40 days back returns "" and leaves the endpoint
				// unchanged.
				if (timestamp >= now - RecentWindowMillis)
				{
					endpoint = target;
					// A parsed date is sent through HubSpotRequestHandler.p, and a numeric value
					// is sent as the timestamp itself.
					url = HubSpotAddresses.BaseAddress(endpoint) + "?" + (useSince ? "since=" + (fromDate ? HubSpotRequestHandler.p(since, false) : timestamp) + "&" : "");

					// Without a since parameter, or with a strict >, the server result cannot
					// match the criterion exactly, so the flag drops.
					if (!useSince || op == ComparisonType.BIGGER)
					{
						serverSideFiltering = false;
					}
				}
			}
			else
			{
				// An empty bound cannot be pushed down.
				serverSideFiltering = false;
			}

			return url;
		}

		/// <summary>
		/// Matches a SQL operator against one entry of a column's "other:filters" list. Symbolic
		/// operators must match exactly, and word operators go through JavaStrings.EqualsIgnoreCase.
		/// </summary>
		private bool IsSupportedOperator(ComparisonType op, String text)
		{
			bool supported = false;

			// A single match is enough. AddCriteria stops scanning the filter list at the first
			// entry this accepts, and <> or != both count for NOT_EQUAL.
			if ((op == ComparisonType.BIGGER && text.Equals(">")) ||
				(op == ComparisonType.BIGGER_EQUAL && text.Equals(">=")) ||
				(op == ComparisonType.CONTAINS && JavaStrings.EqualsIgnoreCase(text, "CONTAINS")) ||
				(op == ComparisonType.EQUAL && text.Equals("=")) ||
				(op == ComparisonType.IN && JavaStrings.EqualsIgnoreCase(text, "IN")) ||
				(op == ComparisonType.IS && JavaStrings.EqualsIgnoreCase(text, "IS")) ||
				(op == ComparisonType.IS_NOT && JavaStrings.EqualsIgnoreCase(text, "IS NOT")) ||
				(op == ComparisonType.LIKE && JavaStrings.EqualsIgnoreCase(text, "LIKE")) ||
				(op == ComparisonType.NOT_EQUAL && (JavaStrings.EqualsIgnoreCase(text, "<>") || JavaStrings.EqualsIgnoreCase(text, "!="))) ||
				(op == ComparisonType.NOT_IN && JavaStrings.EqualsIgnoreCase(text, "NOT IN")) ||
				(op == ComparisonType.SMALLER && text.Equals("<")) ||
				(op == ComparisonType.SMALLER_EQUAL && text.Equals("<=")))
			{
				supported = true;
			}

			return supported;
		}

		private FilterOperand ResolveColumn(SqlGeneralColumn column)
		{
			FilterOperand operand = new FilterOperand();
			ColumnInfo info = gg.u(column.GetColumnName(), tableInfo);

			operand.I = info;

			if (info != null)
			{
				// a takes the column's "other:whereclause" flag through ax.fM, with false as its
				// default.
				operand.a = ax.fM(info.GetExtraInfo("other:whereclause"), false);
				// Key columns prefer "other:selectname" and the others "other:filtername". An
				// empty result falls back to selectname. If that is still empty or "*", the SQL
				// name is used with "_" turned into ".", so "hs_lastmodifieddate" becomes
				// "hs.lastmodifieddate".
				operand.l = info.GetIsKey() ? info.GetExtraInfo("other:selectname") : info.GetExtraInfo("other:filtername");

				if (operand.l == null || operand.l.Equals(""))
				{
					operand.l = info.GetExtraInfo("other:selectname");
				}

				if (operand.l == null || operand.l.Equals("") || operand.l.Equals("*"))
				{
					operand.l = column.GetColumnName().Replace('_', '.');
				}
			}

			return operand;
		}

		public void SetStartDateOption(String option)
		{
			// Tested with Contains("false"), so any option text containing "false" suppresses the
			// default start date and makes Tasks StartDate criteria stop push-down.
			startDateOption = option;
		}
		public String GetStartDateOption()
		{
			return startDateOption;
		}
		public void SetUseRecentEndpoints(bool enabled)
		{
			// When false, the date-bound branches for Companies, Deals and Engagements are
			// skipped. Contacts LastModifiedDate ignores this setting.
			useRecentEndpoints = enabled;
		}
		public void SetListMembershipsEnabled(bool enabled)
		{
			listMembershipsEnabled = enabled;
		}
		public void SetStatement(SqlStatement value)
		{
			statement = value;
		}
		public void SetStatementType(StatementType value)
		{
			statementType = value;
		}
		/// <summary>
		/// filterValues is written by CollectEqualityFilters, by the ExtraUrlParameters case and by
		/// every exactly pushed-down criterion.
		/// </summary>
		public KeyValueTable GetFilterValues()
		{
			return filterValues;
		}

		private String requestBody = "";
		private String requestPath = "";
		private String vidOffset = "";
		private String startDateOption = "";
		/// <summary>
		/// Width of the recent-endpoint window in milliseconds, used by BuildSinceUrl.
		/// </summary>
		private static long RecentWindowMillis = 2592000000L;
		private long startDate = 0L;
		private long endDate = 0L;
		/// <summary>
		/// -1 means no EmailCampaigns LastUpdatedTime bound was parsed.
		/// </summary>
		private long lastUpdatedTime = -1L;
		private bool useRecentEndpoints = true;
		/// <summary>
		/// Starts true. AddCriteria and BuildSinceUrl only lower it, and BuildSelectPath raises it
		/// only for CRMAssociations.
		/// </summary>
		private bool serverSideFiltering = true;
		private bool needsListMemberships = false;
		private bool needsFullRecords = false;
		/// <summary>
		/// None means no endpoint has been chosen yet. Most criterion branches act only in that
		/// state, so the first qualifying criterion usually decides.
		/// </summary>
		private HubSpotAddresses.Kind endpoint = HubSpotAddresses.Kind.None;
		private TableColumns tableInfo = null;
		private JavaStyleList<ColumnInfo> selectedColumns = new JavaStyleList<ColumnInfo>();
		/// <summary>
		/// Columns flagged as required by ResolveColumns. Entries are removed only when a matching
		/// criterion is pushed down through the generic filter block.
		/// </summary>
		private JavaStyleList<String> requiredFilters = new JavaStyleList<String>();
		private JavaStyleList<String> historyIds = new JavaStyleList<String>();
		private JavaStyleList<String> includedProperties = new JavaStyleList<String>();
		private JavaStyleList<String> excludedProperties = new JavaStyleList<String>();
		/// <summary>
		/// Holds FromObjectId then DefinitionId for CRMAssociations. BuildSelectPath requires
		/// exactly two entries.
		/// </summary>
		private JavaStyleList<String> associationIds = new JavaStyleList<String>();
		private wQJ<string, string> criteriaValues = new wQJ<string, string>();
		private string associationPathFormat = "";
		private KeyValueTable filterValues = new KeyValueTable();
		private bool listMembershipsEnabled = true;

		private SqlStatement statement;

		private StatementType statementType;

		/// <summary>
		/// Comparison operand that also carries the column's "other:whereclause" flag in a, set by
		/// ResolveColumn and false by default.
		/// </summary>
		internal sealed class FilterOperand : ComparisonOperand
		{
			public FilterOperand()
			{
				a = false;
			}

			public bool a;
		}
	}
}
