/*
 * Decides which parts of a query against a SharePoint list may be pushed to the server and which
 * are kept back. EvaluateStatement resets the per-statement state and sets isVersionsTable from a
 * test of the table name against '_Versions'. It also looks for a FullClientFilter criterion or
 * connection property; when client filtering applies, it sets fullClientFilter and hands the
 * criteria to RemoveCriteria before the base evaluation. The Can* overrides read that state and
 * the excludedTables list, so they depend on EvaluateStatement having run for the current
 * statement.
 */
using EvdeFen.Sql;

namespace SharePointDataProvider {
	/// <summary>
	/// This class defines optimizations for a SharePoint query, the results of
	/// which are then passed to the shared query evaluator.
	/// </summary>
	internal class PushdownEvaluator : SqlQueryVisitor {
		/// <summary>
		/// Set by EvaluateStatement. When it is true, CanPushCriteria accepts equality with an id
		/// column directly.
		/// </summary>
		private bool isVersionsTable;
		/// <summary>
		/// Ordering is pushed only for plain column references on tables that are not excluded, and
		/// never while client filtering is active.
		/// </summary>
		protected internal override bool CanPushOrder(SqlOrderSpec orderSpec) {
			bool result;
			if (!(orderSpec.GetExpr() is SqlGeneralColumn)) {
				result = false;
			} else if (this.IsExcludedTable(this.excludedTables)) {
				result = false;
			} else if (this.fullClientFilter || U.GetQuery().GetStatement().GetCriteria() == null && StringHelper.qw(bnq.GetConnectionProperty("fullclientfilter"), false)) {
				result = false;
			} else {
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Returns false for every expression, so nothing is skipped here; the filtering decisions
		/// are made in CanPushCriteria and CanPushDown.
		/// </summary>
		protected internal override bool SkipExpression(SqlExpression expression) {
			bool result = false;
			return result;
		}
		/// <summary>
		/// Refuses every expression when the outer select's table is in the excluded list; the
		/// expression itself is not examined.
		/// </summary>
		protected internal override bool CanPushDown(SqlExpression expression) {
			bool result;
			if (this.IsExcludedTable(this.excludedTables)) {
				result = false;
			} else {
				result = true;
			}
			return result;
		}
		protected internal override bool RejectSubexpression(SqlExpression expression) {
			bool result = false;
			return result;
		}
		/// <summary>
		/// Returning false keeps a criterion back from the server. For tables that are not
		/// _Versions tables, it refuses LIKE, comparisons whose value is null or empty text, value
		/// lists not used with IN, criteria with no column side, and columns that are not
		/// Filterable or have the Lookup_Id type. A ConnectorException abandons these checks and
		/// falls through to the base decision.
		/// </summary>
		protected internal override bool CanPushCriteria(SqlExpression expression) {
			SqlCriteria criteria;
			ColumnCache columns;
			SqlGeneralColumn column;
			bool unfilterable;
			string valueText;
			SqlValueExpression valueExpression;
			ColumnInfo columnInfo;

			// By default, the user has to explicitly enable the FullClientFilter, but if the user has enabled it,
			// this filter can't be pushed down.
			if (this.fullClientFilter) {
				return false;
			}

			if (expression is SqlCriteria) {
				criteria = (SqlCriteria) expression;
				if (isVersionsTable) {
					// Equality with a column whose resolved name is id, on either side, is pushed
					// without further checks.
					if (criteria.GetOperator() == ComparisonType.EQUAL) {
						if (criteria.GetRight() is SqlGeneralColumn && StringHelper.EqualsIgnoreCase(criteria.GetResolvedRightName(), "id")) {
							return true;
						} else if (criteria.GetLeft() is SqlGeneralColumn && StringHelper.EqualsIgnoreCase(criteria.GetResolvedLeftName(), "id")) {
							return true;
						}
					}

					B(expression);
				} else {
					try {
						columns = CacheWriter.F(bnq, U.GetQuery().GetStatement().GetTableName());
						column = null;
						unfilterable = false;
						valueText = null;
						// LIKE leaves column null, so it always ends in the refusal branch below.
						if (criteria.GetOperator() == ComparisonType.LIKE) {
							unfilterable = true;
						} else if (criteria.GetLeft() is SqlGeneralColumn) {
							column = (SqlGeneralColumn) criteria.GetLeft();
							if (criteria.GetRight() is SqlValueExpression) {
								valueExpression = (SqlValueExpression) criteria.GetRight();
								if (valueExpression.IsEvaluatable()) {
									valueText = valueExpression.Evaluate().GetValueAsString("");
								} else if (valueExpression.IsParameter()) {
									valueText = valueExpression.GetParameterValueAsString();
								}

								// Empty text counts the same as a missing value, so for example
								// Title = '' is not pushed.
								unfilterable = StringHelper.IsNullOrEmpty(valueText);
							} else if (criteria.GetRight() is SqlExpressionList) {
								// A value list is accepted only with IN; the IN translation may
								// still yield null later in CamlQueryBuilder.
								unfilterable = criteria.GetOperator() != ComparisonType.IN;
							}
						} else if (criteria.GetRight() is SqlGeneralColumn) {
							column = (SqlGeneralColumn) criteria.GetRight();
							if (criteria.GetLeft() is SqlValueExpression) {
								valueExpression = (SqlValueExpression) criteria.GetLeft();
								if (valueExpression.IsEvaluatable()) {
									valueText = valueExpression.Evaluate().GetValueAsString("");
								} else if (valueExpression.IsParameter()) {
									valueText = valueExpression.GetParameterValueAsString();
								}

								unfilterable = StringHelper.IsNullOrEmpty(valueText);
							} else if (criteria.GetLeft() is SqlExpressionList) {
								unfilterable = criteria.GetOperator() != ComparisonType.IN;
							}
						}
						if (column != null) {
							columnInfo = columns.N(column.GetColumnName(), column.GetAlias());
							// A column the cache cannot find is not refused here; the base
							// decision applies.
							if (columnInfo != null) {
								if(!StringHelper.ToBoolean(columnInfo.GetExtraInfo("Filterable"), true) ||
									StringHelper.EqualsIgnoreCase("Lookup_Id", columnInfo.GetExtraInfo("other:datasourcedatatype")) ||
									unfilterable) {
									B(expression);
									return false;
								}
							}
						} else {
							B(expression);
							return false;
						}
					} catch(ConnectorException) {
						// Just continue if there is an error.
					}
				}
			} else if (expression is SqlConditionNot) {
				// Negated conditions are never pushed.
				return false;
			}

			return base.CanPushCriteria(expression);
		}
		/// <summary>
		/// Client filtering is switched on when the criteria set FullClientFilter to a true value.
		/// It is also switched on when the connection property is set and the criteria do not
		/// mention FullClientFilter at all. An explicit false in the criteria overrides the
		/// property.
		/// </summary>
		protected internal override IQueryEvaluationResult EvaluateStatement(SqlQueryStatement statement) {
			// These flags are reset on each evaluation because the evaluator instance may be reused
			// across statements.
			isVersionsTable = false;
			this.fullClientFilter = false;
			SqlTable table;
			bool clientFilterDefault;
			FilterResult filterMode;
			IQueryEvaluationResult result;
			// The table checked is the top-level query's statement table, not the statement
			// argument.
			if (U.GetQuery() != null && U.GetQuery().GetStatement() != null) {
				table = U.GetQuery().GetStatement().GetTable();
				if (StringHelper.u(table.GetName(), "_Versions", true)) {
					isVersionsTable = true;
				}
			}

			clientFilterDefault = StringHelper.qw(bnq.GetConnectionProperty("fullclientfilter"), false);
			if (statement.GetCriteria() != null) {
				filterMode = GetFilterMode(statement.GetCriteria());
				if (filterMode == FilterResult.Enabled || (clientFilterDefault && filterMode == FilterResult.Unknown)) {
					this.fullClientFilter = true;
					this.RemoveCriteria(statement.GetCriteria(), filterMode);
				}
			}
			result = base.EvaluateStatement(statement);
			return result;
		}
		/// <summary>
		/// Source tables are pushed unless excluded, judged by the outer select's table name rather
		/// than by the table argument.
		/// </summary>
		protected internal override bool CanPushTable(SqlTable table) {
			bool result;
			if (table.IsSourceTable()) {
				result = !this.IsExcludedTable(this.excludedTables);
			} else {
				result = base.CanPushTable(table);
			}
			return result;
		}
		/// <summary>
		/// Case-insensitive match of the outer select's table name against the list; returns false
		/// when no select statement is available.
		/// </summary>
		private bool IsExcludedTable(string[] tables) {
			SqlStatement select;
			string tableName;
			if (U != null && U.GetQuery().GetSelect() != null) {
				select = U.GetQuery().GetSelect();
				tableName = select.GetTableName();
				foreach (string excluded in tables) {
					if (StringSlicer.EqualsIgnoreCase(tableName, excluded)) {
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Three-valued search for a FullClientFilter criterion. On either side of a condition,
		/// Enabled wins over Disabled and Disabled over Unknown. NOT is looked through, so NOT
		/// (FullClientFilter = 'true') still counts as Enabled. A FullClientFilter criterion whose
		/// value is neither a literal nor a parameter counts as Disabled.
		/// </summary>
		private FilterResult GetFilterMode(SqlExpression expression) {
			SqlCondition condition;
			FilterResult left, right;
			SqlCriteria criteria;
			SqlGeneralColumn column;
			bool isFilterOption, enabled;
			SqlValueExpression valueExpression;
			if (expression is SqlCondition) {
				condition = (SqlCondition) expression;
				left = GetFilterMode(condition.GetLeft());
				right = GetFilterMode(condition.GetRight());
				if (left == FilterResult.Enabled || right == FilterResult.Enabled) {
					return FilterResult.Enabled;
				} else if (left == FilterResult.Disabled || right == FilterResult.Disabled) {
					return FilterResult.Disabled;
				}
			} else if (expression is SqlConditionNot) {
				return GetFilterMode(((SqlConditionNot) expression).GetCondition());
			} else if (expression is SqlCriteria) {
				criteria = (SqlCriteria) expression;
				isFilterOption = false;
				enabled = false;
				if (criteria.GetLeft() is SqlGeneralColumn) {
					column = (SqlGeneralColumn) criteria.GetLeft();
					if (StringHelper.EqualsIgnoreCase(column.GetColumnName(), "FullClientFilter")) {
						isFilterOption = true;
						if (criteria.GetRight() is SqlValueExpression) {
							valueExpression = (SqlValueExpression) criteria.GetRight();
							if (valueExpression.IsEvaluatable()) {
								enabled = StringHelper.qw(valueExpression.Evaluate().GetValueAsString(""), false);
							} else if (valueExpression.IsParameter()) {
								enabled = StringHelper.qw(valueExpression.GetParameterValueAsString(), false);
							}
						}
					}
				} else if (criteria.GetRight() is SqlGeneralColumn) {
					column = (SqlGeneralColumn) criteria.GetRight();
					if (StringHelper.EqualsIgnoreCase(column.GetColumnName(), "FullClientFilter")) {
						isFilterOption = true;
						if (criteria.GetLeft() is SqlValueExpression) {
							valueExpression = (SqlValueExpression) criteria.GetLeft();
							if (valueExpression.IsEvaluatable()) {
								enabled = StringHelper.qw(valueExpression.Evaluate().GetValueAsString(""), false);
							} else if (valueExpression.IsParameter()) {
								enabled = StringHelper.qw(valueExpression.GetParameterValueAsString(), false);
							}
						}
					}
				}
				if (isFilterOption) {
					if (enabled) {
						return FilterResult.Enabled;
					} else {
						return FilterResult.Disabled;
					}
				}
			}

			return FilterResult.Unknown;
		}
		/// <summary>
		/// Passes leaf criteria to B. When filterMode is Unknown every leaf is passed; otherwise
		/// only leaves that are not the FullClientFilter option itself.
		/// </summary>
		private void RemoveCriteria(SqlExpression expression, FilterResult filterMode) {
			SqlCondition condition;
			if (expression is SqlCondition) {
				condition = (SqlCondition) expression;
				this.RemoveCriteria(condition.GetLeft(), filterMode);
				this.RemoveCriteria(condition.GetRight(), filterMode);
			} else if (expression is SqlConditionNot) {
				this.RemoveCriteria(((SqlConditionNot) expression).GetCondition(), filterMode);
			} else if (expression is SqlCriteria) {
				if (filterMode == FilterResult.Unknown) {
					B(expression);
				} else if (GetFilterMode(expression) == FilterResult.Unknown) {
					B(expression);
				}
			}
		}
		/// <summary>
		/// Set per statement by EvaluateStatement and read by CanPushOrder and CanPushCriteria.
		/// </summary>
		private bool fullClientFilter = false;
		/// <summary>
		/// Compared case-insensitively with the outer select's table name. A match blocks pushing
		/// ordering, expressions and the source table.
		/// </summary>
		private string[] excludedTables = new string[] {"Groups", "Roles", "Users", "Lists", "Subsites", "Documents", "VIEWS", "Attachments", "FileVersions", "GetValidTerms", "Permissions"};
	}
}
