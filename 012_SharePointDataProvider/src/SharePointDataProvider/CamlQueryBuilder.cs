/*
 * Translates parsed SQL statements into SharePoint CAML XML fragments. BuildViewQuery works from a
 * query-type string. For the CAML query type it builds a Query element from the statement's
 * criteria and ORDER BY. For the select-columns type it builds a comma-separated list of internal
 * column names. The Where part comes from BuildConditionXml, which walks the criteria tree
 * recursively, turns each column-versus-value criterion into a comparison through GetCamlOperator,
 * FormatValue and BuildComparison, and combines branches under And or Or. Criteria that cannot be
 * expressed yield null and are left out, while a column missing from the ColumnCache raises an
 * exception.
 */
using System;
using EvdeFen.Sql;
using System.Globalization;

namespace SharePointDataProvider {
	internal partial class CamlQueryBuilder : QueryVisitorBase {
		/// <summary>
		/// queryType is compared case-insensitively, and any unknown type returns an empty string.
		/// useDefaultWhere substitutes an IsNotNull-on-ID condition when the statement has no
		/// criteria, and omitAllColumns makes SELECT * give an empty column list. Example: WHERE
		/// Title = 'x' with no ORDER BY gives
		/// &lt;Query&gt;&lt;Where&gt;…&lt;/Where&gt;&lt;/Query&gt;. With neither criteria, ordering
		/// nor defaults, the result is an empty string, not an empty Query element.
		/// </summary>
		public string BuildViewQuery(string queryType, SqlQueryStatement statement, ColumnCache columns, string serverType, bool useDefaultWhere, bool useDefaultOrder, bool omitAllColumns) {
			string query, where, orderBy, condition;
			SqlCollection<SqlOrderSpec> orderSpecs;
			string columnName;
			ColumnInfo columnInfo;
			CamlBuilder selectBuilder;
			SqlCollection<SqlColumn> selectColumns;
			int count, i;
			ColumnInfo selectInfo;
			string result;
			if (StringSlicer.EqualsIgnoreCase(queryType, CamlQueryType)) {
				query = "";
				where = "";
				orderBy = "";
				condition = null;
				if (statement != null) {
					if (statement.GetCriteria() == null) {
						// Without criteria, the default IsNotNull condition on ID is used only
						// when asked for; otherwise no Where element is produced.
						condition = useDefaultWhere ? DefaultWhere : null;
					} else {
						condition = BuildConditionXml(statement, statement.GetCriteria(), columns, serverType);
					}
				}
				// A null or empty condition, including a criteria tree whose translation returned
				// null, leaves where empty so no empty Where element is emitted.
				if (!StringHelper.IsNullOrEmpty(condition)) {
					where = StringHelper.Format("<Where>{0}</Where>", condition.ToString());
				}
				if (statement != null && statement.GetOrderBy() != null) {
					orderSpecs = statement.GetOrderBy();
					foreach (SqlOrderSpec orderSpec in orderSpecs) {
						// Only plain column references become FieldRef entries; expressions, and
						// columns the cache does not know, are skipped without error.
						if (orderSpec.GetExpr() is SqlGeneralColumn) {
							columnName = ((SqlGeneralColumn) orderSpec.GetExpr()).GetColumnName();
							columnInfo = columns.j(columnName);
							if (columnInfo != null) {
								columnName = columnInfo.GetExtraInfo("internalcolumnname");
								// An order value of 0 is written as ascending and any other value
								// as descending.
								orderBy += StringHelper.Format("<FieldRef Name='{0}' Ascending='{1}'/>", columnName, orderSpec.GetOrder() == 0 ? "True" : "False");
							}
						}
					}
					if (!StringHelper.IsNullOrEmpty(orderBy)) {
						orderBy = "<OrderBy>" + orderBy + "</OrderBy>";
					} else {
						// When an ORDER BY exists but none of its items translated, the default
						// order by ID is used if either default flag is set. The default order is
						// only considered when the statement has an ORDER BY at all.
						if (useDefaultOrder || useDefaultWhere) {
							orderBy = DefaultOrderBy;
						} else {
							orderBy = "";
						}
					}
				}
				// The Query wrapper appears only when at least one part is present.
				if (where.Length > 0 || orderBy.Length > 0) {
					query = "<Query>" + where + orderBy + "</Query>";
				}
				result = query;
			} else if (StringSlicer.EqualsIgnoreCase(queryType, SelectColumnsQueryType)) {
				selectBuilder = new CamlBuilder();
				if (statement != null && statement.GetColumns() != null) {
					selectColumns = statement.GetColumns();
					// Only the first selected column is checked for *. A leading * selects every
					// cached column in cache order, or nothing when omitAllColumns is set.
					if (selectColumns.Get(0).GetColumnName().Equals("*")) {
						if (!omitAllColumns) {
							count = columns.O();
							for (i = 0; i < count; i++) {
								selectInfo = columns.w(i);
								if (selectBuilder.R() > 0) {
									selectBuilder.JJ(",");
								}
								selectBuilder.JJ(selectInfo.GetExtraInfo("internalcolumnname"));
							}
						}
					} else {
						foreach (SqlColumn selectColumn in selectColumns) {
							columnName = selectColumn.GetColumnName();
							selectInfo = columns.j(columnName);
							if (selectBuilder.R() > 0) {
								selectBuilder.JJ(",");
							}
							selectBuilder.JJ(selectInfo.GetExtraInfo("internalcolumnname"));
						}
					}
				}
				result = selectBuilder.ToString();
			} else {
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Maps the criterion's operator to a CAML element name, or returns null when there is no
		/// CAML equivalent. LIKE depends on the pattern's wildcard placement. Operators outside the
		/// list fall back to the custom operator text, where only BEGINSWITH (any case) is
		/// recognised.
		/// </summary>
		private static string GetCamlOperator(SqlCriteria criteria) {
			SqlValue value;
			string pattern;
			string customOp;
			string camlOperator;
			ComparisonType op = criteria.GetOperator();
			if (op == ComparisonType.EQUAL) {
				camlOperator = "Eq";
			} else if (op == ComparisonType.BIGGER_EQUAL) {
				camlOperator = "Geq";
			} else if (op == ComparisonType.NOT_EQUAL) {
				camlOperator = "Neq";
			} else if (op == ComparisonType.SMALLER_EQUAL) {
				camlOperator = "Leq";
			} else if (op == ComparisonType.SMALLER) {
				camlOperator = "Lt";
			} else if (op == ComparisonType.BIGGER) {
				camlOperator = "Gt";
			} else if (op == ComparisonType.IS) {
				camlOperator = "IsNull";
			} else if (op == ComparisonType.IS_NOT) {
				camlOperator = "IsNotNull";
			} else if (op == ComparisonType.CONTAINS) {
				camlOperator = "Contains";
			} else if (op == ComparisonType.IN) {
				camlOperator = "In";
			} else if (op == ComparisonType.LIKE) {
				value = GetValue(criteria);
				if (value != null) {
					pattern = value.GetValueAsString("");
					// '%abc%' becomes Contains. After trimming the outer percent signs no wildcard
					// may remain, so '%a%c%' fails both tests and gives null.
					if (pattern.StartsWith("%") && pattern.EndsWith("%") && pattern.Trim('%').IndexOf('%') < 0) {
						camlOperator = "Contains";
					} else if (pattern.EndsWith("%") && pattern.TrimEnd('%').IndexOf('%') < 0) {
						camlOperator = "BeginsWith";
					} else {
						camlOperator = null;
					}
				} else {
					camlOperator = null;
				}
			} else {
				customOp = criteria.GetCustomOp();
				if (!StringHelper.IsNullOrEmpty(customOp)) {
					if (StringSlicer.EqualsIgnoreCase(customOp, "BEGINSWITH")) {
						camlOperator = "BeginsWith";
					} else {
						// Unrecognised operators return null, so the caller drops the criterion
						// and it is evaluated on the client.
						camlOperator = null;
					}
				} else {
					camlOperator = null;
				}
			}

			return camlOperator;
		}
		/// <summary>
		/// True only when one side is a column and the other a literal value or value list, in
		/// either order. Column-to-column and other expression comparisons are not translated.
		/// </summary>
		private static bool IsColumnValueComparison(SqlCriteria criteria) {
			bool result;
			if (criteria.GetLeft() is SqlGeneralColumn && (criteria.GetRight() is SqlValueExpression || criteria.GetRight() is SqlExpressionList)) {
				result = true;
			} else if ((criteria.GetLeft() is SqlValueExpression || criteria.GetLeft() is SqlExpressionList) && criteria.GetRight() is SqlGeneralColumn) {
				result = true;
			} else {
				result = false;
			}

			return result;
		}
		/// <summary>
		/// The left side wins when both sides are columns. BuildConditionXml calls this only after
		/// IsColumnValueComparison has passed.
		/// </summary>
		private static SqlGeneralColumn GetColumn(SqlCriteria criteria) {
			SqlGeneralColumn column;
			if (criteria.GetLeft() is SqlGeneralColumn) {
				column = (SqlGeneralColumn) criteria.GetLeft();
			} else if (criteria.GetRight() is SqlGeneralColumn) {
				column = (SqlGeneralColumn) criteria.GetRight();
			} else {
				column = null;
			}

			return column;
		}
		/// <summary>
		/// Checks the right side first, the mirror of GetColumn, so for a column-value criterion
		/// the two helpers return opposite sides.
		/// </summary>
		private static SqlExpression GetValueExpression(SqlCriteria criteria) {
			SqlExpression expression;
			if (criteria.GetRight() is SqlValueExpression || criteria.GetRight() is SqlExpressionList) {
				expression = criteria.GetRight();
			} else if (criteria.GetLeft() is SqlValueExpression || criteria.GetLeft() is SqlExpressionList) {
				expression = criteria.GetLeft();
			} else {
				expression = null;
			}

			return expression;
		}
		private static SqlValue GetValue(SqlCriteria criteria) {
			SqlValueExpression expression = (SqlValueExpression) GetValueExpression(criteria);
			SqlValue value = expression == null ? null : expression.Evaluate();
			return value;
		}
		/// <summary>
		/// Returns null when there is no list, or when any element is something other than a
		/// SqlValueExpression. The caller then drops the whole IN criterion.
		/// </summary>
		private static SqlValue[] GetValues(SqlCriteria criteria) {
			SqlExpressionList list = (SqlExpressionList) GetValueExpression(criteria);
			SqlExpression[] expressions;
			SqlValue[] values;
			int i;
			SqlValue[] result;
			if (list != null) {
				expressions = list.GetExprList();
				values = new SqlValue[expressions.Length];
				for (i = 0; i < expressions.Length; i++) {
					if (expressions[i] is SqlValueExpression) {
						values[i] = ((SqlValueExpression) expressions[i]).Evaluate();
					} else {
						return null;
					}
				}
				result = values;
			} else {
				result = null;
			}

			return result;
		}
		/// <summary>
		/// Produces the text placed inside a CAML Value element. LIKE values lose their % signs
		/// first, because the wildcard placement is already carried by the Contains or BeginsWith
		/// operator. datetime values go through DateValue with the pattern below, and boolean
		/// columns get '1' or '0'.
		/// </summary>
		private static string FormatValue(ComparisonType op, string dataType, string value) {
			string format;
			DateValue date;
			string result;
			if (op == ComparisonType.LIKE) {
				value = StripWildcards(value);
			}
			if (dataType.Equals("datetime")) {
				format = "yyyy-MM-dd'T'HH:mm:ssZ";
				date = DateValue.X(value, false, true);
				result = date.nb(format);
			} else if (dataType.Equals("boolean")) {
				result = BooleanConverter.K(value) ? "1" : "0";
			} else {
				result = StringHelper.ns(value);
			}

			return result;
		}
		private static string StripWildcards(string value) {
			string result = value == null ? null : value.Replace("%", "");
			return result;
		}
		/// <summary>
		/// Writes one CAML comparison element. IsNull and IsNotNull take no value, so an empty
		/// values list is fine for them, and every other operator except In reads only the first
		/// value. Lookup-style id types add LookupId='TRUE' so the comparison matches the item id
		/// rather than the display text. datetime values carry the time and storage time-zone
		/// attributes.
		/// </summary>
		private static string BuildComparison(string columnName, string dataType, string camlOperator, ItemList<string> values, string serverType) {
			CamlBuilder builder;
			int i;
			string valueXml, result;
			if (camlOperator.Equals("IsNull") || camlOperator.Equals("IsNotNull")) {
				result = StringHelper.Format("<{0}><FieldRef Name='{1}'/></{0}>", camlOperator, columnName);
			} else if (camlOperator.Equals("In")) {
				builder = new CamlBuilder();
				// Online servers take a single In element with a Values list. Other server types
				// get one Eq per value, with Or tags added from the second value on.
				if (IsOnline(serverType)) {
					builder.JJ(StringHelper.Format("<{0}><FieldRef Name='{1}'/><Values>", camlOperator, columnName));
					for (i = 0; i < values.Hm(); i++) {
						builder.JJ(StringHelper.Format("<Value Type='{0}'>{1}</Value>", dataType, values.am(i)));
					}
					builder.JJ(StringHelper.Format("</Values></{0}>", camlOperator));
				} else {
					for (i = 0; i < values.Hm(); i++) {
						builder.JJ(StringHelper.Format("<Eq><FieldRef Name='{0}'/>", columnName));
						builder.JJ(StringHelper.Format("<Value Type='{0}'>{1}</Value></Eq>", dataType, values.am(i)));
						if (i > 0) {
							builder.HL(0, "<Or>");
							builder.JJ("</Or>");
						}
					}
				}
				result = builder.ToString();
			} else {
				valueXml = "";
				if (dataType.Equals("datetime")) {
					valueXml = StringHelper.Format("<Value IncludeTimeValue='TRUE' StorageTZ='TRUE' Type='{0}'>{1}</Value>", dataType, values.am(0));
				} else {
					valueXml = StringHelper.Format("<Value Type='{0}'>{1}</Value>", dataType, values.am(0));
				}

				if (dataType.Equals("user_id") || dataType.Equals("lookup_id") || dataType.Equals("taxonomyfieldtype_id")) {
					result = StringHelper.Format("<{0}><FieldRef Name='{1}' LookupId='TRUE'/>{2}</{0}>", camlOperator, columnName, valueXml);
				} else {
					result = StringHelper.Format("<{0}><FieldRef Name='{1}'/>{2}</{0}>", camlOperator, columnName, valueXml);
				}
			}

			return result;
		}
		/// <summary>
		/// Exact, case-sensitive match on 'sharepointonline' or 'online'; null and any other text
		/// count as not online.
		/// </summary>
		private static bool IsOnline(string serverType) {
			bool result;
			if (serverType == null || !serverType.Equals("sharepointonline") && !serverType.Equals("online")) {
				result = false;
			} else {
				result = true;
			}

			return result;
		}
		/// <summary>
		/// Recursively converts a criteria tree into a CAML condition string, or returns null when
		/// nothing at this node can be expressed. A leaf criterion is resolved to the column's
		/// internal name and data-source type, its values are formatted, and BuildComparison writes
		/// the element. A column absent from the ColumnCache throws the exception built by
		/// ExceptionFactory rather than returning null.
		/// </summary>
		public static string BuildConditionXml(SqlStatement statement, SqlExpression expression, ColumnCache columns, string serverType) {
			SqlCriteria criteria;
			SqlGeneralColumn column;
			SqlColumn resolved;
			string columnName;
			string[] pseudoColumns;
			int i;
			string dataSourceType;
			ColumnInfo columnInfo;
			string dataType;
			ComparisonType op;
			ItemList<string> values;
			SqlValue[] listValues;
			SqlValue value;
			string camlOperator;
			SqlCondition condition;
			bool wrap;
			string left, right;
			CamlBuilder builder;
			string logicOp, result;
			if (expression is SqlCriteria) {
				criteria = (SqlCriteria) expression;
				if (!IsColumnValueComparison(criteria)) {
					result = null;
				} else {
					column = GetColumn(criteria);
					// If the statement resolves the reference to a general column, that column's
					// name is used; otherwise the name as written.
					resolved = statement.GetResolvedColumn(column.GetTableName(), column.GetColumnName());
					if (resolved is SqlGeneralColumn) {
						columnName = resolved.GetColumnName();
					} else {
						columnName = column.GetColumnName();
					}
					// A criterion on any name in the TABLE_VALID_QUALIFIERS option is left out of
					// the CAML entirely.
					pseudoColumns = SharePointProviderRegistry.OptionBuilder.GetConfigAsStringArray(DbOptions.TABLE_VALID_QUALIFIERS, new string[0]);
					for (i = 0; i < pseudoColumns.Length; i++) {
						if (StringHelper.EqualsIgnoreCase(columnName, pseudoColumns[i])) {
							return null;
						}
					}
					dataSourceType = "";
					if (columns != null && columns.B(columnName, columnName) != -1) {
						columnInfo = columns.j(columnName);
						columnName = StringHelper.qd(columnInfo.GetExtraInfo("internalcolumnname"), columnName);
						dataSourceType = columnInfo.GetExtraInfo("other:datasourcedatatype");
					} else {
						throw ExceptionFactory.Create("SharePointException", "The {0} column is not found.", columnName);
					}
					// A column with no recorded data-source type is treated as text. Types are
					// lowercased so later checks such as 'datetime' or 'lookup_id' match.
					dataType = StringHelper.IsNullOrEmpty(dataSourceType) ? "text" : dataSourceType.ToLower();
					op = criteria.GetOperator();
					values = new ItemList<string>();
					if (op == ComparisonType.IN) {
						listValues = GetValues(criteria);
						if (listValues == null) {
							return null;
						} else {
							for (i = 0; i < listValues.Length; i++) {
								// Values are turned into strings with the invariant culture so
								// that numbers and dates carry no locale-specific separators.
								values.Add(FormatValue(op, dataType, listValues[i].GetValueAsString("", CultureInfo.InvariantCulture)));
							}
						}
					} else {
						value = GetValue(criteria);
						if (value == null) {
							return null;
						}
						// A SQL NULL literal adds no value and leaves the list empty, which is
						// what IsNull and IsNotNull expect.
						if (value.GetValueType() != SqlValueType.NULL) {
							values.Add(FormatValue(op, dataType, value.GetValueAsString("", CultureInfo.InvariantCulture)));
						}
					}
					// 'calculated(number)' becomes 'number', the type inside the parentheses, and
					// a bare calculated type becomes 'Calculated'. This runs after the values were
					// formatted, so calculated columns went through FormatValue's default branch.
					if (dataType.StartsWith("calculated")) {
						if (dataType.Contains("(") && dataType.EndsWith(")")) {
							dataType = StringSlicer.SubstringBetween(dataType, dataType.IndexOf("(") + 1, dataType.IndexOf(")"));
						} else {
							dataType = "Calculated";
						}
					}
					camlOperator = GetCamlOperator(criteria);
					if (camlOperator == null) {
						result = null;
					} else {
						result = BuildComparison(columnName, dataType, camlOperator, values, serverType);
					}
				}
			} else if (expression is SqlCondition) {
				condition = (SqlCondition) expression;
				wrap = true;
				// No And/Or wrapper is written when either side is a queryoptions or viewid
				// criterion or the logic operator is Unknown; the surviving side is emitted alone.
				if ((condition.GetRight() is SqlCriteria && (((SqlCriteria) condition.GetRight()).GetResolvedLeftName().ToLower().Equals("queryoptions") || ((SqlCriteria) condition.GetRight()).GetResolvedLeftName().ToLower().Equals("viewid"))) || (condition.GetLeft() is SqlCriteria && (((SqlCriteria) condition.GetLeft()).GetResolvedLeftName().ToLower().Equals("queryoptions") || ((SqlCriteria) condition.GetLeft()).GetResolvedLeftName().ToLower().Equals("viewid"))) || condition.GetLogicOp() == SqlLogicalOperator.Unknown) {
					wrap = false;
				}
				left = null;
				right = null;
				// queryoptions criteria are never translated, so that side stays null.
				if ((condition.GetLeft() is SqlCriteria && ((SqlCriteria) condition.GetLeft()).GetResolvedLeftName().ToLower().Equals("queryoptions")) == false) {
					left = BuildConditionXml(statement, condition.GetLeft(), columns, serverType);
				}
				if ((condition.GetRight() is SqlCriteria && ((SqlCriteria) condition.GetRight()).GetResolvedLeftName().ToLower().Equals("queryoptions")) == false) {
					right = BuildConditionXml(statement, condition.GetRight(), columns, serverType);
				}
				// CAML And and Or need two children, so a null side removes the wrapper.
				if (left == null || right == null) {
					wrap = false;
				}
				builder = new CamlBuilder();
				logicOp = "";
				// Logic operators other than And and Or add no children.
				switch (condition.GetLogicOp()) {
				case SqlLogicalOperator.And:
					if (left != null) {
						builder.JJ(left);
					}
					if (right != null) {
						builder.JJ(right);
					}
					logicOp = "And";
					break;
				// If either side of an Or is untranslatable, the whole Or is dropped. Keeping one
				// side would lose rows matched only by the other branch, whereas one side of an
				// And only gives a superset.
				case SqlLogicalOperator.Or:
					logicOp = "Or";
					if (left != null && right != null) {
						builder.JJ(left);
						builder.JJ(right);
					}
					break;
				}
				if (wrap) {
					result = "<" + logicOp + ">" + builder.ToString() + "</" + logicOp + ">";
				} else {
					result = builder.R() == 0 ? null : builder.ToString();
				}
			} else {
				result = null;
			}

			return result;
		}
		/// <summary>
		/// Query-type names that BuildViewQuery compares case-insensitively.
		/// </summary>
		private static string SelectColumnsQueryType = "SPSelectColumns";
		private static string CamlQueryType = "CAMLQuery";
		/// <summary>
		/// Matches every item, since every list item has an ID. It is used when the caller asks for
		/// a default filter.
		/// </summary>
		private static string DefaultWhere = "<IsNotNull><FieldRef Name='ID'/></IsNotNull>";
		private static string DefaultOrderBy = "<OrderBy><FieldRef Name=\"ID\" /></OrderBy>";
	}
}
