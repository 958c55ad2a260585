/*
 * Translates a parsed SQL statement into a REST request: the QueryBuilder overrides collect a JQL
 * text (jqlBuilder), a list of RequestParameter entries, a field list, an ORDER BY text and
 * ClientCondition entries in N, and BN then turns that state into the final link or JSON body. The
 * flags set through Lh, LC, LW, LQ, Lb, LA and Ls are read by BR and BuildParameters, so they must
 * be set before the statement is processed. WHERE handling flows uw → L → AddComparison →
 * AppendJqlCondition, and each step's boolean result steers the caller. For non-SELECT statements
 * AddColumnValues fills ckl with column/value pairs. Nothing here clears the accumulated
 * parameters, so each instance serves one statement and one BN call.
 */
using System;
using System.Collections;

using EvdeFen.Sql;

namespace bj210Q
{
	internal class JqlQueryBuilder : QueryBuilder
	{
		/// <summary>
		/// Passed to EndpointTemplates.W, passed as the isJIRAServer argument of GetServiceParams,
		/// and, when true, stops BuildParameters from adding the default username for Users.
		/// </summary>
		public bool ckm = false;

		/// <summary>
		/// Set through LQ; when false, BuildParameters adds notifyUsers=false for Issues updates
		/// and for non-SELECT Worklogs statements.
		/// </summary>
		private bool notifyUsers = true;
		/// <summary>
		/// Filled by AddColumnValues with one sj per writable column of an INSERT or UPDATE.
		/// </summary>
		public FMq<JqlQueryBuilder.sj> ckl = new FMq<JqlQueryBuilder.sj>();
		/// <summary>
		/// Declared with the same name as a base member, so the statement's columns are reached
		/// through base.C; set to "/json/values" when Users is filtered by GroupName.
		/// </summary>
		protected internal string C = "";

		/// <summary>
		/// Ordered request parameters; BN uses them to fill the URL template and then emits them
		/// either as a query string or, when f() is true, as the JSON body.
		/// </summary>
		private FMq<RequestParameter> parameters = new FMq<RequestParameter>();
		/// <summary>
		/// Sticky: AddComparison only ORs into it, so one qualifying comparison keeps it true; read
		/// through a().
		/// </summary>
		private bool isSingleEntity = false;

		/// <summary>
		/// GetUrlTemplates runs before BuildParameters, so its isParam test sees only parameters
		/// added while the WHERE clause was processed, not the paging or jql ones. f() is checked
		/// after BuildParameters, so its length test includes them.
		/// </summary>
		public override string BN()
		{
			string[] arr = GetUrlTemplates(this.Q);
			this.BuildParameters();
			string link = OperationHelpers.FillTemplate(this.parameters, arr, true);
			if (this.f())
			{
				this.jsonBody = this.BuildJsonBody(this.parameters);
			}
			else
			{
				string queryString = OperationHelpers.QueryString(this.parameters);
				// When the filled template already holds a '?', the query string gets a '&' prefix
				// instead, so the link does not carry a second '?'.
				if (!Vo.IsNullOrEmpty(queryString) && link.Contains("?"))
				{
					queryString = "&" + kcV.K(queryString, 1);
				}
				link = link + queryString;
			}
			// The path and the query are normalised separately: in the path '+' becomes %20, in
			// the query %20 becomes '+' and commas in either case end up as uppercase %2C. The
			// query is re-attached only when the split gives exactly two parts.
			string[] tbl = Vo.SplitExact(link, "?");
			link = Vo.Replace(tbl[0], "+", "%20");
			if (tbl.Length == 2)
			{
				string querystring = Vo.Replace(tbl[1], "%20", "+");
				querystring = Vo.Replace(querystring, "%2c", "%2C");
				querystring = Vo.Replace(querystring, ",", "%2C");
				link = link + "?" + querystring;
			}
			string result = link;
			return result;
		}

		/// <summary>
		/// Set by Lh; when true, BR switches on useJql and conservativeJql, and BuildParameters
		/// adds the jql parameter. It is cleared again after the fields parameter is added for
		/// issue-type tables.
		/// </summary>
		private bool isSpecifiedFields = false;
		/// <summary>
		/// Only BR sets this; when true, comparisons are written into jqlBuilder instead of URL
		/// parameters.
		/// </summary>
		private bool useJql = false;
		private TextBuilder jqlBuilder = new TextBuilder();
		/// <summary>
		/// Comma-separated field list from Bp; stays null when Bp never runs, and in the
		/// GetUrlTemplates fallback C# concatenation then leaves the text ending in a bare comma.
		/// </summary>
		private string fields = null;
		/// <summary>
		/// Also settable through Lb; either this or useJql makes uw write the parentheses and
		/// connectives of nested conditions.
		/// </summary>
		private bool conservativeJql = false;
		private TextBuilder orderBy = new TextBuilder();

		/// <summary>
		/// The flags are set before base.BR runs, so anything it triggers in this class already
		/// sees JQL mode.
		/// </summary>
		public override void BR(EvdeFen.Sql.SqlStatement sqlStatement)
		{
			if (this.isSpecifiedFields)
			{
				this.useJql = true;
				this.conservativeJql = true;
			}
			base.BR(sqlStatement);
		}

		/// <summary>
		/// For each named, non-wildcard column the name is taken from fieldName, else urlname, else
		/// the column name when IsPseudoColumn is set; columns with none of these are left out. The
		/// Hashtable drops repeats, and its Count doubles as the "first entry" test for the comma.
		/// Example: Summary (fieldName summary), Status (urlname status) and Summary again give
		/// "summary,status".
		/// </summary>
		public override void Bp(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
		{
			TextBuilder clause = new TextBuilder();
			Hashtable names2 = new Hashtable();
			foreach (SqlColumn sqlColumn in columns)
			{
				if (sqlColumn is SqlGeneralColumn && !(sqlColumn is SqlWildcardColumn))
				{
					EvdeFen.Sql.ColumnInfo columnInfo = OperationHelpers.FindColumn(sqlColumn.GetColumnName().ToLower(), this.U);
					string name = null;
					if (!Vo.IsNullOrEmpty(columnInfo.GetExtraInfo("other:fieldName")))
					{
						name = columnInfo.GetExtraInfo("other:fieldName");
					}
					else if (!Vo.IsNullOrEmpty(columnInfo.GetExtraInfo("other:urlname")))
					{
						name = columnInfo.GetExtraInfo("other:urlname");
					}
					else if (Vo.ToBool(columnInfo.GetExtraInfo("IsPseudoColumn"), false))
					{
						name = columnInfo.GetColumnName();
					}
					if (!Vo.IsNullOrEmpty(name) && !names2.ContainsKey(name))
					{
						clause.BT(((names2.Count == 0) ? name : ("," + name)));
						names2.Add(name, true);
					}
				}
			}
			this.fields = clause.ToString();
		}

		/// <summary>
		/// Returns true only for columns marked serversideOrderBy; others are not written into
		/// orderBy. isFirst is taken before anything is added, and the ORDER BY prefix goes in only
		/// when the first spec actually produced text. A first spec with neither customFieldType
		/// nor urlname adds nothing, so the next spec is treated as first.
		/// </summary>
		public override bool Bd(EvdeFen.Sql.SqlOrderSpec sqlOrderSpec)
		{
			EvdeFen.Sql.ColumnInfo c = OperationHelpers.FindColumn(sqlOrderSpec.GetResolvedColumnName(), this.U);
			bool serverSideOrderBy = Vo.ToBool(c.GetExtraInfo("other:serversideOrderBy"), false);
			if (serverSideOrderBy)
			{
				bool isFirst = this.orderBy.v() == 0;
				if (!isFirst)
				{
					this.orderBy.BT(", ");
				}
				// An order value of 0 gives ASC; any other value gives DESC.
				string order = ((int)sqlOrderSpec.GetOrder() == 0) ? "ASC" : "DESC";
				if (!Vo.IsNullOrEmpty(c.GetExtraInfo("other:customFieldType")))
				{
					// Custom-field columns sort by their cfclause text rather than their urlname.
					this.orderBy.BT(c.GetExtraInfo("other:cfclause")).BT(" ").BT(order);
				}
				else if (!Vo.IsNullOrEmpty(c.GetExtraInfo("other:urlname")))
				{
					this.orderBy.BT(c.GetExtraInfo("other:urlname")).BT(" ").BT(order);
				}
				if (isFirst && this.orderBy.v() > 0)
				{
					this.orderBy.wx(0, "ORDER BY ");
				}
			}
			return serverSideOrderBy;
		}

		/// <summary>
		/// Set through Ls; when true and no ORDER BY was built, BuildParameters adds "ORDER BY id
		/// ASC".
		/// </summary>
		private bool defaultOrder = true;

		/// <summary>
		/// In JQL mode a condition is walked recursively. Each side returns whether it produced
		/// JQL, the connective is written only when the left side did, and the method returns true
		/// only when both sides did. Other expressions, and every expression outside JQL mode, go
		/// to base.uw.
		/// </summary>
		public override bool uw(EvdeFen.Sql.SqlExpression sqlExpression, FMq<ClientComparison> filters, bool allowCfc)
		{
			if (sqlExpression is EvdeFen.Sql.SqlCondition && (this.useJql || this.conservativeJql))
			{
				this.jqlBuilder.BT("(");
				bool negativeIfValue = this.uw(((EvdeFen.Sql.SqlCondition)sqlExpression).GetLeft(), filters, allowCfc);
				EvdeFen.Sql.SqlLogicalOperator logicalOp = ((EvdeFen.Sql.SqlCondition)sqlExpression).GetLogicOp();
				if (negativeIfValue)
				{
					if (logicalOp == EvdeFen.Sql.SqlLogicalOperator.And)
					{
						this.jqlBuilder.BT(" AND ");
					}
					else if (logicalOp == EvdeFen.Sql.SqlLogicalOperator.Or)
					{
						this.jqlBuilder.BT("  OR ");
					}
				}
				bool positiveIfValue = this.uw(((EvdeFen.Sql.SqlCondition)sqlExpression).GetRight(), filters, allowCfc);
				if (positiveIfValue || negativeIfValue)
				{
					if ((negativeIfValue && positiveIfValue) || logicalOp == EvdeFen.Sql.SqlLogicalOperator.And)
					{
						if (!positiveIfValue)
						{
							// Reached only for AND when the left side produced JQL and the right
							// did not; the 5 matches the length of " AND ", the connective written
							// just before the right side.
							this.jqlBuilder.f(this.jqlBuilder.v() - 5);
						}
					}
				}
				this.jqlBuilder.BT(")");
				return negativeIfValue && positiveIfValue;
			}
			else
			{
				return base.uw(sqlExpression, filters, allowCfc);
			}
		}

		/// <summary>
		/// Every condition passed here is added to N as a ClientCondition at Where rank; no JQL or
		/// parameter is produced for it.
		/// </summary>
		public override void Bi(EvdeFen.Sql.SqlCondition sqlCondition)
		{
			this.N.Add(new ClientCondition(sqlCondition, EvdeFen.Sql.OperationRank.Where));
		}

		public override bool L(EvdeFen.Sql.ComparisonType operation, ComparisonSide left, ComparisonSide right, bool allowCfc, EvdeFen.Sql.SqlExpression subExpr)
		{
			// Mirror columns are also recorded in d under the lower-cased column name.
			// GetUrlTemplates later counts d when it decides whether parameters exist.
			bool isMirror = Vo.ToBool(left.x.GetExtraInfo("other:mirror"), false);
			if (isMirror)
			{
				this.d.Put(left.x.GetColumnName().ToLower(), new ClientComparison(left.F, right.F, operation, left.x));
			}
			return this.AddComparison(operation, left, right, allowCfc, subExpr);
		}

		/// <summary>
		/// Returns the value that callers treat as forceExecModel. Non-SELECT statements use only
		/// equality on key or CUD-filter columns, which become parameters. SELECT comparisons with
		/// a supported operator become JQL, a "query" pass-through or a named URL parameter.
		/// Comparisons with an unsupported operator are queued as client conditions and return
		/// false.
		/// </summary>
		private bool AddComparison(EvdeFen.Sql.ComparisonType operation, ComparisonSide left, ComparisonSide right, bool allowCfc, EvdeFen.Sql.SqlExpression subExpr)
		{
			string value = right.Ad();
			bool setEntity = false;
			// IN and NOT IN lists are rebuilt as "(a,b)", with each item quoted when the left
			// side's data type is 16. setEntity tells AppendJqlCondition the value is already a
			// finished list. Key and id values are lower-cased only in specified-fields mode.
			if (operation == EvdeFen.Sql.ComparisonType.IN || operation == EvdeFen.Sql.ComparisonType.NOT_IN)
			{
				setEntity = true;
				TextBuilder sb = new TextBuilder("(");
				int i = 0;
				while (i < right.eV().wT())
				{
					string stringValue = right.eV().QG(i);
					if (this.isSpecifiedFields && (Vo.ao("key", left.x.GetColumnName()) || Vo.ao("id", left.x.GetColumnName())))
					{
						stringValue = stringValue.ToLower();
					}
					if (i != 0)
					{
						sb.BT(",");
					}
					if (left.eo().GetDataType() == 16)
					{
						// Quotes and backslashes inside list items are escaped only in JQL mode.
						sb.BT("\"").BT(this.useJql ? this.EscapeJqlString(stringValue) : stringValue).BT("\"");
					}
					else
					{
						sb.BT(stringValue);
					}
					i++;
				}
				sb.BT(")");
				value = sb.ToString();
			}
			string valueString = left.Ad();
			string op2 = new EvdeFen.Sql.SqlCriteria(null, operation, null).GetOperatorAsString();
			bool forceExecModel;
			ColumnInfo c = OperationHelpers.FindColumn(valueString, this.U);
			bool passThroughQueryParam = Vo.ToBool(c.GetExtraInfo("other:isQueryParameter"), false);
			bool isOpSupported = false;
			// Spaces in the supportedoperators attribute become underscores before
			// SupportsOperator is asked. Without the attribute isOpSupported stays false and a
			// SELECT comparison falls to the client-condition branch at the end.
			if (left.x.GetExtraInfo("other:supportedoperators") != null)
			{
				string supportedOps = Vo.Replace(left.x.GetExtraInfo("other:supportedoperators"), " ", "_");
				isOpSupported = OperationHelpers.SupportsOperator(supportedOps, operation);
			}
			if (this.F != EvdeFen.Sql.StatementType.SELECT)
			{
				// Outside SELECT the operator list is not consulted: only EQUAL on a key column or
				// an isCUDFilter column is sent, under cudParameterName when it is set.
				bool isall = operation == EvdeFen.Sql.ComparisonType.EQUAL && (c.GetIsKey() || Vo.ToBool(left.eo().GetExtraInfo("other:isCUDFilter"), false));
				if (isall)
				{
					string valueName = Vo.ValueOrDefault(c.GetExtraInfo("other:cudParameterName"), valueString);
					this.parameters.Add(new RequestParameter(valueName, value, op2));
				}
				forceExecModel = isall;
			}
			else if (isOpSupported)
			{
				if (this.useJql)
				{
					forceExecModel = this.AppendJqlCondition(operation, allowCfc, value, setEntity, valueString, op2, c);
				}
				else if (passThroughQueryParam)
				{
					this.parameters.Add(new RequestParameter("query", value, op2));
					forceExecModel = !this.AddClientFilter(c, operation);
				}
				else
				{
					// A key or isSingleEntityFilter column marks the request as single-entity
					// unless IsMultiEntityFilter matches the table and column.
					this.isSingleEntity |= (c.GetIsKey() || Vo.ToBool(left.eo().GetExtraInfo("other:isSingleEntityFilter"), false)) && !this.IsMultiEntityFilter(valueString);
					string vn = this.GetUrlParameterName(c);
					// For Groups, NOT_EQUAL is sent as "exclude", while CONTAINS with allowCfc
					// returns false without adding any parameter or client condition.
					if (Vo.ao(this.Q, "Groups"))
					{
						if (operation == EvdeFen.Sql.ComparisonType.NOT_EQUAL)
						{
							vn = "exclude";
						}
						else if (operation == EvdeFen.Sql.ComparisonType.CONTAINS && allowCfc)
						{
							return false;
						}
					}
					if (Vo.ao(this.Q, "Users") && Vo.ao(valueString, "GroupName"))
					{
						this.C = "/json/values";
					}
					// IssueId and IssueKey equality keep the column's own name instead of its
					// urlname.
					if ((Vo.ao(valueString, "IssueId") || Vo.ao(valueString, "IssueKey")) && operation == EvdeFen.Sql.ComparisonType.EQUAL)
					{
						this.parameters.Add(new RequestParameter(valueString, value, op2));
					}
					else
					{
						this.parameters.Add(new RequestParameter(vn, value, op2));
					}
					forceExecModel = !this.AddClientFilter(c, operation);
				}
			}
			else
			{
				this.N.Add(new ClientCondition(subExpr, EvdeFen.Sql.OperationRank.Where));
				return false;
			}
			return forceExecModel;
		}

		/// <summary>
		/// Adds the ClientFilterMarker condition when the column is flagged forceExecModel or the
		/// operator is LIKE. Callers return the negation, so false from them means the server-side
		/// filter is supplemented on the client.
		/// </summary>
		private bool AddClientFilter(EvdeFen.Sql.ColumnInfo c, EvdeFen.Sql.ComparisonType operation)
		{
			bool forceExecModel = Vo.ToBool(c.GetExtraInfo("other:forceExecModel"), false);
			bool isall = forceExecModel || operation == EvdeFen.Sql.ComparisonType.LIKE;
			if (isall)
			{
				this.N.Add(new ClientCondition(ClientFilterMarker.Condition, EvdeFen.Sql.OperationRank.Where));
			}
			return isall;
		}

		/// <summary>
		/// Returns true when text was written into jqlBuilder and false when the value went to a
		/// mirror parameter instead.
		/// </summary>
		private bool AppendJqlCondition(EvdeFen.Sql.ComparisonType operation, bool allowCfc, string value, bool setEntity, string originalValue, string op, EvdeFen.Sql.ColumnInfo c)
		{
			// With allowCfc set, LIKE is written as NOT LIKE, which ToJqlOperator later turns into
			// !~.
			if (allowCfc && Vo.ao(op, "LIKE"))
			{
				op = "NOT LIKE";
			}
			// An equality on the jql column puts the raw value straight into the JQL.
			bool jqlExpr = Vo.ao(originalValue, "jql") && operation == EvdeFen.Sql.ComparisonType.EQUAL;
			if (jqlExpr)
			{
				this.jqlBuilder.BT(" ").BT(value).BT(" ");
			}
			else if (Vo.ToBool(c.GetExtraInfo("other:mirror"), false))
			{
				this.parameters.Add(new RequestParameter(Vo.LowerFirst(originalValue), value));
			}
			else
			{
				// SQL wildcards are converted after EscapeJql runs, so the '?' and '*' produced
				// here are not escaped. Example: "%ab_c%" loses its leading '%', then becomes
				// "ab?c*", which already ends in '*'.
				if (operation == EvdeFen.Sql.ComparisonType.LIKE)
				{
					while (value.StartsWith("%") && value.Length > 1)
					{
						value = kcV.K(value, 1);
					}
					value = this.EscapeJql(value);
					value = Vo.Replace(Vo.Replace(value, "_", "?"), "%", "*");
					if (!value.EndsWith("*"))
					{
						value += "*";
					}
					// For values with non-ASCII characters, each '*' gets a preceding quote and
					// the whole value is escaped a second time.
					if (this.HasNonAscii(value))
					{
						value = Vo.Replace(value, "*", "\"*");
						value = this.EscapeJql(value);
					}
				}
				int type = c.GetDataType();
				// A urltype attribute overrides the column's data type for the checks below.
				if (!Vo.IsNullOrEmpty(c.GetExtraInfo("other:urltype")))
				{
					type = ColumnTypeCodes.FromTypeName(c.GetExtraInfo("other:urltype"));
				}
				// IS and IS NOT comparisons are excluded here, so their values are not reparsed.
				if (type == 6 && operation != EvdeFen.Sql.ComparisonType.IS && operation != EvdeFen.Sql.ComparisonType.IS_NOT)
				{
					if (operation == EvdeFen.Sql.ComparisonType.NOT_IN || operation == EvdeFen.Sql.ComparisonType.IN)
					{
						value = this.FormatDateList(value, false);
					}
					else
					{
						JiraDate kz = JiraDate.ParseInZone(value, this.dateTimeFormat);
						// For forceExecModel columns the boundary of SMALLER and BIGGER
						// comparisons is moved with kz.E before formatting.
						if ((operation == EvdeFen.Sql.ComparisonType.SMALLER || operation == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL) && Vo.ToBool(c.GetExtraInfo("other:forceExecModel"), false))
						{
							kz.E(1);
						}
						else if ((operation == EvdeFen.Sql.ComparisonType.BIGGER || operation == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL) && Vo.ToBool(c.GetExtraInfo("other:forceExecModel"), false))
						{
							kz.E(-1);
						}
						else if (operation == EvdeFen.Sql.ComparisonType.EQUAL)
						{
							// Equality on a type-6 column is written as a bracketed pair of > and
							// < comparisons, formatted from kz after E(-1) and then E(2). The
							// early return skips the generic write below.
							kz.E(-1);
							string less = kz.VY("yyyy-MM-dd HH:mm");
							this.jqlBuilder.BT("(").BT(this.GetJqlField(c)).BT(" ").BT(this.ToJqlOperator(">")).BT(" \"").BT(less).BT("\"");
							this.jqlBuilder.BT(" AND ");
							kz.E(2);
							string more = kz.VY("yyyy-MM-dd HH:mm");
							this.jqlBuilder.BT(this.GetJqlField(c)).BT(" ").BT(this.ToJqlOperator("<")).BT(" \"").BT(more).BT("\") ");
							return true;
						}
						value = kz.VY("yyyy-MM-dd HH:mm");
					}
				}
				else if (type == 5 && operation != EvdeFen.Sql.ComparisonType.IS && operation != EvdeFen.Sql.ComparisonType.IS_NOT)
				{
					if (operation == EvdeFen.Sql.ComparisonType.NOT_IN || operation == EvdeFen.Sql.ComparisonType.IN)
					{
						value = this.FormatDateList(value, true);
					}
					else
					{
						value = JiraDate.Parse(value, false, true).VY("yyyy-MM-dd");
					}
				}
				// Scalar values of types 16, 5 and 6 are quoted, and a null becomes NULL. LIKE
				// values skip EscapeJqlString because EscapeJql has already encoded their quotes.
				if (!setEntity && (type == 16 || type == 5 || type == 6))
				{
					if (value == null)
					{
						value = "NULL";
					}
					else
					{
						if (operation != EvdeFen.Sql.ComparisonType.LIKE)
						{
							value = this.EscapeJqlString(value);
						}
						value = "\"" + value + "\"";
					}
				}
				// An empty value is also written as NULL.
				this.jqlBuilder.BT(this.GetJqlField(c)).BT(" ").BT(this.ToJqlOperator(op)).BT(" ").BT(Vo.IsNullOrEmpty(value) ? "NULL" : value).BT(" ");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Switches to a JSON body only for Issues or API-exception requests, when the encoded
		/// parameters exceed 5000 characters or, on JIRA Server, when the statement has more than
		/// 30 columns.
		/// </summary>
		public bool f()
		{
			if (Vo.ao(this.Q, "Issues") || this.isApiException)
			{
				if (OperationHelpers.QueryString(this.parameters).Length > 5000)
				{
					return true;
				}

				if (this.isJiraServer)
				{
					return base.C.GetColumns().Size() > 30;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the WriteColumns for the listed tables; any other table gets an empty instance.
		/// For ProjectVersions each lower-cased id or key name maps to a one-item list naming the
		/// other field.
		/// </summary>
		private static WriteColumns GetServiceParams(string srcDB, bool isJIRAServer)
		{
			WriteColumns retMap = new WriteColumns();
			if (Vo.ao(srcDB, "ProjectVersions"))
			{
				retMap.P("ProjectId");
				retMap.P("ProjectKey");
				FMq<string> projectkeyList = new FMq<string>();
				projectkeyList.Add("projectKey");
				retMap.cku.Put("projectid", projectkeyList);
				FMq<string> projectidList = new FMq<string>();
				projectidList.Add("projectId");
				retMap.cku.Put("projectkey", projectidList);
			}
			else if (Vo.ao(srcDB, "projectcomponents"))
			{
				retMap.P("ProjectKey");
			}
			else if (Vo.ao(srcDB, "sprints"))
			{
				retMap.P("OriginBoardId");
			}
			else if (Vo.ao(srcDB, "projects"))
			{
				retMap.P("Key");
				retMap.P("Name");
				if (isJIRAServer)
				{
					retMap.P("LeadAccountId");
				}
				else
				{
					retMap.P("LeadAccountName");
				}
				retMap.P("ProjectTypeKey");
			}
			return retMap;
		}

		/// <summary>
		/// LIKE becomes ~ and NOT LIKE becomes !~; any other operator text is returned unchanged.
		/// </summary>
		private string ToJqlOperator(string operator3)
		{
			if (Vo.ao(operator3, "LIKE"))
			{
				return "~";
			}
			if (Vo.ao(operator3, "NOT LIKE"))
			{
				return "!~";
			}
			return operator3;
		}

		/// <summary>
		/// Lists table and column pairs that can return several rows even for a key filter;
		/// AddComparison uses this to keep isSingleEntity unset.
		/// </summary>
		private bool IsMultiEntityFilter(string valueString)
		{
			return Vo.ao("roles", this.Q) || Vo.ao("projectroles", this.Q) ||
				(Vo.ao("projectcomponents", this.Q) && !Vo.ao(valueString, "id")) ||
				(Vo.ao("projectversions", this.Q) && !Vo.ao(valueString, "id")) ||
				(Vo.ao("boardsprints", this.Q) && !Vo.ao(valueString, "id")) ||
				(Vo.ao("sprintissues", this.Q) && !Vo.ao(valueString, "id")) ||
				(Vo.ao("boardissues", this.Q) && !Vo.ao(valueString, "id")) ||
				(Vo.ao("comments", this.Q) && Vo.ao(valueString, "issueid")) ||
				(Vo.ao("worklogs", this.Q) && Vo.ao(valueString, "issueid")) ||
				(Vo.ao("epics", this.Q) && Vo.ao(valueString, "boardid"));
		}

		public bool W()
		{
			return this.isSpecifiedFields;
		}
		private bool isApiException = false;
		private bool isJiraServer = false;

		public bool a()
		{
			return this.isSingleEntity;
		}

		/// <summary>
		/// Runs once from BN. For SELECT it completes the JQL, adds fields and paging. For other
		/// statements it collects column values, and afterwards it applies the Users and
		/// notifyUsers rules.
		/// </summary>
		private void BuildParameters()
		{
			if (this.F == EvdeFen.Sql.StatementType.SELECT)
			{
				if (this.isSpecifiedFields)
				{
					this.AppendTableFilter(this.jqlBuilder);
					// The check is made on upper-cased text, so an ORDER BY already injected
					// through the jql column stops both the default and the collected order.
					string jql = this.jqlBuilder.ToString().ToUpper();
					if (!jql.Contains(" ORDER BY"))
					{
						string order = this.orderBy.ToString();
						if (this.defaultOrder && Vo.IsNullOrEmpty(order))
						{
							this.jqlBuilder.BT(" ").BT("ORDER BY id ASC");
						}
						else if (!Vo.IsNullOrEmpty(order))
						{
							this.jqlBuilder.BT(" ").BT(order);
						}
					}
					if (this.jqlBuilder.v() > 0)
					{
						this.parameters.Add(new RequestParameter("jql", this.jqlBuilder.ToString()));
					}
					if (Vo.ao(this.Q, "issues") || this.isApiException || Vo.ao(this.Q, "SprintIssues") || Vo.ao(this.Q, "BoardIssues"))
					{
						// Clearing the flag means a second BN call would skip this whole JQL step.
						this.isSpecifiedFields = false;
						this.parameters.Add(new RequestParameter("fields", this.fields));
					}
				}
				// Groups gets a fixed maxResults of 1000 and no start parameter; Audit uses limit
				// and offset instead of maxResults and startAt.
				if (Vo.ao(this.Q, "Groups"))
				{
					this.parameters.Add(new RequestParameter("maxResults", "1000"));
				}
				else
				{
					string sizeParam = "maxResults";
					string startParam = "startAt";
					if (Vo.ao(this.Q, "Audit"))
					{
						sizeParam = "limit";
						startParam = "offset";
					}
					this.parameters.Add(new RequestParameter(sizeParam, this.cgr + ""));
					this.parameters.Add(new RequestParameter(startParam, this.cgq));
				}
			}
			else
			{
				this.AddColumnValues(this.F == EvdeFen.Sql.StatementType.INSERT);
			}
			if (this.F == EvdeFen.Sql.StatementType.SELECT && Vo.ao(this.Q, "users"))
			{
				// A groupname parameter removes any username; without either one, and with ckm
				// false, username "." is added.
				if (!this.HasParameter("groupname"))
				{
					if (!this.HasParameter("username") && !this.ckm)
					{
						this.parameters.Add(new RequestParameter("username", "."));
					}
				}
				else
				{
					this.RemoveParameter("username");
				}
			}
			if (!this.notifyUsers && ((Vo.ao(this.Q, "Issues") && this.F == EvdeFen.Sql.StatementType.UPDATE) || (Vo.ao(this.Q, "Worklogs") && this.F != EvdeFen.Sql.StatementType.SELECT)))
			{
				this.parameters.Add(new RequestParameter("notifyUsers", "false"));
			}
		}

		/// <summary>
		/// Adds a condition required by the listed tables; for other tables it returns without
		/// touching buf. Existing JQL is wrapped in parentheses before " AND " is joined, so its
		/// own ORs keep their grouping.
		/// </summary>
		private void AppendTableFilter(TextBuilder buf)
		{
			string extrasql;
			if (Vo.ao(this.Q, "Attachments"))
			{
				extrasql = "attachments IS NOT EMPTY";
			}
			else if (Vo.ao(this.Q, "Worklogs"))
			{
				extrasql = "timespent IS NOT EMPTY";
			}
			else if (Vo.ao(this.Q, "IssueAffectedVersions"))
			{
				extrasql = "affectedVersion IS NOT EMPTY";
			}
			else if (Vo.ao(this.Q, "IssueComponents"))
			{
				extrasql = "component IS NOT EMPTY";
			}
			else if (Vo.ao(this.Q, "IssueSubtasks"))
			{
				extrasql = "issuetype NOT IN subtaskIssueTypes()";
			}
			else if (Vo.ao(this.Q, "IssueFixVersions"))
			{
				extrasql = "fixVersion is not EMPTY";
			}
			else
			{
				return;
			}
			if (buf.v() > 0)
			{
				buf.wx(0, "(").BT(") AND ").BT(extrasql);
			}
			else
			{
				buf.BT(extrasql);
			}
		}

		/// <summary>
		/// isParam reflects parameters and mirror entries gathered so far. Tables missing from
		/// EndpointTemplates fall back to a search template, which names the table and the fields
		/// unless in API-exception mode.
		/// </summary>
		private string[] GetUrlTemplates(string srcDB)
		{
			bool isParam = this.parameters.wT() != 0 || this.d.GetCount() != 0;
			EndpointTemplates urlMap = new EndpointTemplates();
			urlMap.W(this.ckm, isParam);
			LookupMap<EvdeFen.Sql.StatementType, string[]> _urlMap8 = urlMap.v.Get(srcDB.ToLower());
			string[] result;
			if (_urlMap8 == null)
			{
				if (this.isApiException)
				{
					result = new string[] {
						"search"
					};
				}
				else
				{
					result = new string[] {
						"search?fields=" + srcDB + "," + this.fields
					};
				}
			}
			else
			{
				result = _urlMap8.Get(this.F);
			}
			return result;
		}

		/// <summary>
		/// Replaces the column source for AddColumnValues; without it base.C's columns are used.
		/// </summary>
		public void Lk(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
		{
			this.columnValues = columns;
		}

		private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columnValues = null;

		/// <summary>
		/// This and the following one-line setters only store their argument; BR and
		/// BuildParameters read the stored flags, so the setters must run first.
		/// </summary>
		public void LC(bool isAPIException)
		{
			this.isApiException = isAPIException;
		}

		public void Lh(bool isSpecifiedFields)
		{
			this.isSpecifiedFields = isSpecifiedFields;
		}

		public void LW(bool isJIRAServer)
		{
			this.isJiraServer = isJIRAServer;
		}

		/// <summary>
		/// Stores its argument in notifyUsers.
		/// </summary>
		public void LQ(bool preSearchSetup)
		{
			this.notifyUsers = preSearchSetup;
		}

		public bool g()
		{
			return this.isApiException;
		}

		public void Lb(bool conservativeJQL)
		{
			this.conservativeJql = conservativeJQL;
		}

		public string n()
		{
			return this.jsonBody;
		}

		private string EscapeJql(string tmpS)
		{
			TextBuilder sb = new TextBuilder();
			char[] chars = tmpS.ToCharArray();
			int i = 0;
			while (i < chars.Length)
			{
				char c = chars[i];
				if (c == '+')
				{
					sb.BT("\\u002b");
				}
				else if (c == '-')
				{
					sb.BT("\\u002d");
				}
				else if (c == '&')
				{
					sb.BT("\\u0026");
				}
				else if (c == '!')
				{
					sb.BT("\\u0021");
				}
				else if (c == '(')
				{
					sb.BT("\\u0028");
				}
				else if (c == ')')
				{
					sb.BT("\\u0029");
				}
				else if (c == '{')
				{
					sb.BT("\\u007b");
				}
				else if (c == '}')
				{
					sb.BT("\\u007d");
				}
				else if (c == '[')
				{
					sb.BT("\\u005b");
				}
				else if (c == ']')
				{
					sb.BT("\\u005d");
				}
				else if (c == '^')
				{
					sb.BT("\\u005e");
				}
				else if (c == '~')
				{
					sb.BT("\\u007e");
				}
				else if (c == '*')
				{
					sb.BT("\\u002a");
				}
				else if (c == '?')
				{
					sb.BT("\\u003f");
				}
				else if (c == '"')
				{
					sb.BT("\\u0022");
				}
				else if (c == '/')
				{
					sb.BT("\\u002f");
				}
				else if (c == ':')
				{
					sb.BT("\\u003a");
				}
				else
				{
					sb.BT(c);
				}
				i++;
			}
			string result = sb.ToString();
			return result;
		}

		/// <summary>
		/// Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
		/// are not doubled again. Example: a"b\c becomes a\"b\\c. A null passes through so that the
		/// null check in AppendJqlCondition still sees it.
		/// </summary>
		private string EscapeJqlString(string tmpS)
		{
			if (tmpS == null)
			{
				return null;
			}
			return tmpS.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		private bool HasParameter(string fieldName)
		{
			if (this.parameters != null && this.parameters.wT() > 0)
			{
				using (kqZ<RequestParameter> itor = this.parameters.O())
				{
					while (itor.MoveNext())
					{
						RequestParameter clause = itor.get_Current();
						if (Vo.ao(clause.v, fieldName))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Removes the entries whose name matches fieldName, as checked with Vo.ao.
		/// </summary>
		private void RemoveParameter(string fieldName)
		{
			if (this.parameters != null && this.parameters.wT() > 0)
			{
				for (int i = 0; i < this.parameters.wT(); i++)
				{
					if (Vo.ao(((RequestParameter)this.parameters.QG(i)).v, fieldName))
					{
						this.parameters.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// doChkInsert is true for INSERT, where columns with empty values are left out; for UPDATE
		/// every writable column is kept, empty ones included.
		/// </summary>
		private void AddColumnValues(bool doChkInsert)
		{
			if (this.columnValues == null)
			{
				this.columnValues = base.C.GetColumns();
			}
			WriteColumns serviceParams = JqlQueryBuilder.GetServiceParams(this.Q, this.ckm);
			foreach (SqlColumn c in this.columnValues)
			{
				ComparisonSide expr = new ComparisonSide();
				OperationHelpers.SetComparedValue((EvdeFen.Sql.SqlValueExpression)c.GetValueExpr(), expr);
				JqlQueryBuilder.sj cfi = new JqlQueryBuilder.sj();
				ColumnInfo ci = this.U.U(c.GetColumnName());
				cfi.s = ci;
				// Issue-link columns of comments, worklogs, issuefixversions and attachments go to
				// URL parameters instead of ckl, but only when a value is given.
				if (this.IsUrlParameterColumn(base.C.GetTableName(), ci.GetColumnName()) && !Vo.IsNullOrEmpty(expr.F))
				{
					this.parameters.Add(new RequestParameter(ci.GetColumnName(), expr.F));
				}
				else if (!ci.GetIsReadonly())
				{
					// State is never sent when a sprint is inserted.
					if (Vo.ao(this.Q, "sprints") && this.F == EvdeFen.Sql.StatementType.INSERT && Vo.ao("State", ci.GetColumnName()))
					{
						continue;
					}
					if (ci.GetDataType() == 6 && !Vo.IsNullOrEmpty(expr.F))
					{
						JiraDate datetime;
						// Worklog Started, every sprint value and datetime custom fields use
						// JiraDate.Parse, and the output is adjusted around its last colon; other
						// type-6 values use ParseInZone with dateTimeFormat.
						if ((Vo.ao(this.Q, "worklogs") && Vo.ao(ci.GetColumnName(), "Started")) || Vo.ao(this.Q, "sprints") || Vo.ao(ci.GetExtraInfo("other:customFieldType"), "datetime"))
						{
							datetime = JiraDate.Parse(expr.F, false, true);
							string value = datetime.VY("");
							if (kcV.K(value, value.Length - 4).Contains(":"))
							{
								value = kcV.a(value, 0, value.LastIndexOf(":")) + kcV.K(value, value.LastIndexOf(":") + 1);
							}
							expr.F = value;
						}
						else
						{
							datetime = JiraDate.ParseInZone(expr.F, this.dateTimeFormat);
							expr.F = datetime.VY("yyyy-MM-dd HH:mm");
						}
					}
					serviceParams.a(ci.GetColumnName());
					if (!Vo.IsNullOrEmpty(expr.F) || !doChkInsert)
					{
						cfi.E(expr.F);
						this.ckl.Add(cfi);
					}
				}
			}
			if (this.F == EvdeFen.Sql.StatementType.INSERT)
			{
				serviceParams.K();
			}
		}

		/// <summary>
		/// True only for issueId or issuekey on comments, worklogs, issuefixversions or
		/// attachments.
		/// </summary>
		private bool IsUrlParameterColumn(string tablename, string columnName)
		{
			if (Vo.ao(tablename, "comments") || Vo.ao(tablename, "worklogs") || Vo.ao(tablename, "issuefixversions") || Vo.ao(tablename, "attachments"))
			{
				return Vo.ao(columnName, "issueId") || Vo.ao(columnName, "issuekey");
			}
			return false;
		}

		/// <summary>
		/// Pairs a column with the value to write; E runs the value through Vo.LowerFirst when the
		/// column's data type is 3.
		/// </summary>
		public sealed class sj
		{
			public EvdeFen.Sql.ColumnInfo s = null;
			public string G = "";

			public void E(string val)
			{
				if (this.s != null && this.s.GetDataType() == 3)
				{
					val = Vo.LowerFirst(val);
				}
				this.G = val;
			}
		}

		private string GetUrlParameterName(EvdeFen.Sql.ColumnInfo c)
		{
			string paramName = Vo.IsNullOrEmpty(c.GetExtraInfo("other:urlname")) ? c.GetColumnName() : c.GetExtraInfo("other:urlname");
			return paramName;
		}

		/// <summary>
		/// Each parameter becomes a JSON path under /JSON/. fields is sent as an array, maxResults
		/// and startAt as numbers, and every other key, Audit's limit and offset included, as a
		/// string.
		/// </summary>
		private string BuildJsonBody(FMq<RequestParameter> params3)
		{
			JsonPathDocument urlStr = new JsonPathDocument();
			RequestParameter obj;
			using (kqZ<RequestParameter> enumerator = params3.O())
			{
				while (enumerator.MoveNext())
				{
					obj = enumerator.get_Current();
					string key = obj.v;
					string value = obj.S;
					if (Vo.ao(key, "fields"))
					{
						value = ToJsonArray(value);
						urlStr.v("/JSON/" + key, value, QueryBodyTypeCodes.Array);
					}
					else if (Vo.ao(key, "maxResults") || Vo.ao(key, "startAt"))
					{
						urlStr.v("/JSON/" + key, value, QueryBodyTypeCodes.Number);
					}
					else
					{
						urlStr.v("/JSON/" + key, value, QueryBodyTypeCodes.String);
					}
				}
			}
			return urlStr.ToString();
		}

		/// <summary>
		/// Wraps the list in quotes and splits on commas: "summary,status" becomes
		/// ["summary","status"]. A null list yields [""].
		/// </summary>
		private string ToJsonArray(string srcStr)
		{
			string array = "[\"" + srcStr + "\"]";
			array = array.Replace(",", "\",\"");
			string finalStr = array;
			return finalStr;
		}

		/// <summary>
		/// Checks each UTF-16 index; the first code point of 128 or above returns true.
		/// </summary>
		private bool HasNonAscii(string tmpS)
		{
			if (tmpS == null)
			{
				return false;
			}
			for (int i = 0; i < tmpS.Length; i++)
			{
				if (char.ConvertToUtf32(tmpS, i) >= 128)
				{
					return true;
				}
			}
			return false;
		}

		public void LA(string sfDateTimeFormat)
		{
			this.dateTimeFormat = sfDateTimeFormat;
		}

		private string dateTimeFormat;
		private string jsonBody = "";

		/// <summary>
		/// Uses cfclause, else urlname, else the column name, the same order Bd uses for sorting.
		/// </summary>
		private string GetJqlField(EvdeFen.Sql.ColumnInfo c)
		{
			string sql = Vo.IsNullOrEmpty(c.GetExtraInfo("other:cfclause")) ? null : c.GetExtraInfo("other:cfclause");
			if (!Vo.IsNullOrEmpty(sql))
			{
				return sql;
			}
			return Vo.IsNullOrEmpty(c.GetExtraInfo("other:urlname")) ? c.GetColumnName() : c.GetExtraInfo("other:urlname");
		}

		public void Ls(bool supportSelect)
		{
			this.defaultOrder = supportSelect;
		}

		/// <summary>
		/// Strips one surrounding pair of quotes and of parentheses. Only a comma-separated list is
		/// rebuilt, as a parenthesised list of quoted, reformatted items. A single value is
		/// returned stripped and not reformatted.
		/// </summary>
		private string FormatDateList(string date, bool isDate)
		{
			date = this.TrimQuotes(date);
			date = this.TrimParentheses(date);
			TextBuilder sbDates = new TextBuilder();
			if (date.Contains(","))
			{
				sbDates.BT('(').BT('"');
				string[] dates = kcV.h(date, ",");
				bool first2 = true;
				string[] array = dates;
				int i = 0;
				while (i < array.Length)
				{
					string date2 = array[i];
					date2 = this.TrimQuotes(date2);
					if (!first2)
					{
						sbDates.BT(',').BT('"');
					}
					if (isDate)
					{
						date2 = JiraDate.Parse(date2, false, true).VY("yyyy-MM-dd");
					}
					else
					{
						date2 = JiraDate.ParseInZone(date2, this.dateTimeFormat).VY("yyyy-MM-dd HH:mm");
					}
					sbDates.BT(date2).BT('"');
					first2 = false;
					i++;
				}
				return sbDates.BT(')').ToString();
			}
			return date;
		}

		/// <summary>
		/// Removes one leading and one trailing quote, only when both are present; TrimParentheses
		/// does the same for parentheses.
		/// </summary>
		private string TrimQuotes(string tmpS)
		{
			if (tmpS.StartsWith("\"") && tmpS.EndsWith("\""))
			{
				tmpS = kcV.a(tmpS, 1, tmpS.Length - 1);
			}
			return tmpS;
		}

		private string TrimParentheses(string tmpS)
		{
			if (tmpS.StartsWith("(") && tmpS.EndsWith(")"))
			{
				tmpS = kcV.a(tmpS, 1, tmpS.Length - 1);
			}
			return tmpS;
		}
	}
}
